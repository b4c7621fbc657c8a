/*
 * Base for one NGUI screen that a module builds from its bundle prefab. The module calls OnCreate
 * once, then OnStart on each open and OnStop on each close. OnOpenInvoke and OnCloseComplete raise
 * the foreground and background events the owning module listens to, which it uses to notify
 * listeners and to drop closed screens from its open list. OnCreate sets up the root UIPanel,
 * links the module, assembles widgets, then runs InitUI and ApplyLang, in that order.
 */
using UnityEngine;
using Albenor;

/// <summary>
/// Ui基类
/// </summary>
public abstract class AAlbenorUIBase : WidgetsOwner
{
    /// <summary>
    /// Set once in OnCreate; the module finds open screens by this value.
    /// </summary>
    protected int mUIIndex;
    protected AAlbenorModuleBase _module;
    /// <summary>
    /// When empty, curLayer falls back to DefaultLayer.
    /// </summary>
    protected string _curLayer;
    protected UIPanel _uiMainPanel;

    /// <summary>
    /// 打开动画类型
    /// </summary>
    public virtual UIAnimatorType OpenAnim
    {
        get
        {
            return UIAnimatorType.None;
        }
    }

    /// <summary>
    /// 关闭动画类型
    /// </summary>
    public virtual UIAnimatorType CloseAnim
    {
        get
        {
            return UIAnimatorType.None;
        }
    }

	public virtual bool FullScreen
	{
		get{
			return false;
		}
	}

    /// <summary>
    /// 注册了效果的boxthickness
    /// </summary>
    public virtual float Thickness
    {
        get
        {
            return 10f;
        }
    }

    /// <summary>
    /// UI宏定义，用于获取与UI布局相关的配置
    /// 子类务必覆盖此方法！！！
    /// 具体信息请参考UILayer.cs
    /// </summary>
    public abstract string DefaultLayer { get; }

    /// <summary>
    /// 显示容器，具体请参考SteinGUIManager.GetDisplayer
    /// 子类务必覆盖此方法！！！
    /// </summary>
    public abstract string Displayer { get; }

    public abstract void OnStart(object param = null);

    public abstract void OnOpenBegin();

    public int UIIndex
    {
        get
        {
            return mUIIndex;
        }
    }

    public AAlbenorModuleBase Module
    {
        get
        {
            return _module;
        }
    }

    public string curLayer
    {
        get
        {
            if (string.IsNullOrEmpty(_curLayer))
            {
                return DefaultLayer;
            }
            return _curLayer;
        }
    }

    /// <summary>
    /// Raised by OnOpenInvoke; the module subscribes in CreateUI before OnCreate runs.
    /// </summary>
    public event UIEventDele OnUIDidEnterForground;
    /// <summary>
    /// Raised by OnCloseComplete; the module subscribes on each close and unsubscribes inside its
    /// handler.
    /// </summary>
    public event UIEventDele OnUIDidEnterBackground;

    public event AlbenorSimpleDele OpenCompleteCallBack;

    public virtual void OnCreate(int uiIndex, AAlbenorModuleBase module)
    {
        mUIIndex = uiIndex;
        _uiMainPanel = AlbenorGeneralUtils.EnsureComponent<UIPanel>(gameObject);
        // With StartAt, the panel's render queue starts at 3100; other modes leave the panel's
        // starting queue untouched.
        _uiMainPanel.renderQueue = RenderQueue;
        if (RenderQueue == UIPanel.RenderQueue.StartAt)
        {
            _uiMainPanel.startingRenderQueue = 3100;
        }
        UIPanel[] panels = this.gameObject.GetComponentsInChildren<UIPanel>();

        foreach (UIPanel panel in panels)
        {
            if (panel == _uiMainPanel)
            {
                continue;
            }
            // Only a warning: a child panel 10 or more depth steps above the root, such as child
            // 16 over root 5, is reported and left as is.
            var offset = panel.depth - _uiMainPanel.depth;
            if (offset >= 10f)
            {
                Debug.LogWarning("panel[" + panel.name + "] have a large depth [" + offset + "]");
            }
        }

        // The module is set before assembly because subclasses such as AlbenorLuaGUI load assets
        // through _module in ManualAssembleUI.
        SetModule(module);
        // Passes true only for Lua-driven screens.
        AutoAssembleUI(this is AlbenorLuaGUI);
        ManualAssembleUI();
        InitUI();
        // Runs after InitUI, so the localized text from AutoLangData overwrites whatever InitUI
        // put into those labels.
        ApplyLang();
    }

    public virtual void OnOpenComplete()
    {
    }

    /// <summary>
    /// Overrides must call base, or listeners and the module's OnUIDidUIOpened are not notified.
    /// </summary>
    public virtual void OnOpenInvoke()
    {
        if (OnUIDidEnterForground != null)
        {
            OnUIDidEnterForground(this);
        }
    }

    public virtual void OnCloseBegin()
    {
    }

    /// <summary>
    /// Overrides must call base; without the background event the module never runs OnStop or
    /// removes the screen from its open list.
    /// </summary>
    public virtual void OnCloseComplete()
    {
        if (OnUIDidEnterBackground != null)
        {
            OnUIDidEnterBackground(this);
        }
    }

    public virtual void OnStop(object param = null)
    {
    }

    /// <summary>
    /// Unity calls this when the GameObject is destroyed, as in the module's Terminate; OnUIDestroy
    /// runs before the widget container is released.
    /// </summary>
    void OnDestroy()
    {
        OnUIDestroy();
        if (_widgetContainer != null)
        {
            _widgetContainer.Release();
            UnityEngine.Object.Destroy(_widgetContainer);
        }
    }

    public virtual void OnUIDestroy()
    {
    }

    /// <summary>
    /// 根据需求覆盖,实际上就是刷新一下数据
    /// </summary>
    /// <param name="param"></param>
    public virtual void OnContentUpdate(object param = null)
    {
        // Default refresh when an already open screen is opened again: stop, then start with the
        // new param.
        OnStop(param);
        OnStart(param);
    }

    protected virtual void ManualAssembleUI()
    {
    }

    protected void SetModule(AAlbenorModuleBase module)
    {
        _module = module;
        if (_module == null)
        {
            Debug.LogError("A Null Module is set to UI [" + name + "] ");
        }
    }

    public virtual UIPanel.RenderQueue RenderQueue
    {
        get
        {
            return UIPanel.RenderQueue.Automatic;
        }
    }

    protected GameObject LoadGameObject(string name)
    {
        return _module.LoadGameObject(name);
    }

    protected UnityEngine.Object LoadObject(string name)
    {
        return _module.LoadObject(name);
    }

    /// <summary>
    /// 尝试关闭自己
    /// </summary>
    protected virtual void SelfClose(object param = null)
    {
        // Closes by index through the module, so with no bundle loaded the close is queued as a
        // command.
        _module.CloseUI(mUIIndex, param);
    }

    public virtual float Depth
    {
        get
        {
            return _uiMainPanel.depth;
        }
        set
        {
            // Shifts the whole hierarchy by the difference; for example, a root at depth 5 set to
            // 20.7 truncates to 20, an adjustment of 15.
            NGUITools.AdjustDepth(this.gameObject, (int)value - _uiMainPanel.depth);
        }
    }

    /// <summary>
    /// 处理多语言；
    /// 只处理id大于0的；
    /// 所有子类都要做处理；
    /// </summary>
    public void ApplyLang()
    {
        AutoLangData autoLangData = this.GetComponent<AutoLangData>();
        if (autoLangData == null)
            return;
        foreach (AutoLangInfo autoLangInfo in autoLangData.lableList)
        {
            if (autoLangInfo != null && autoLangInfo.lable != null)
            {
                int stringId = 0;
                // A moduleId of -1 on AutoLangData means lableIndex is already the full string id.
                if (autoLangData.moduleId == -1)
                {
                    stringId = autoLangInfo.lableIndex;
                }
                else
                {
                    // Example: ModuleID 12, UIID 3 and lableIndex 5 give 12000 + 300 + 5 = 12305;
                    // ids stay distinct only while lableIndex is under 100 and UIID under 10.
                    stringId = _module.ModuleID * 1000 + autoLangData.UIID * 100 + autoLangInfo.lableIndex;
                }
                autoLangInfo.lable.text = GameUILangDataForm.GetInstance().GetString(stringId);
            }
        }
    }

    /// <summary>
    /// 各种隐藏
    /// </summary>
    public void HideUIPart()
    {

        HideUIData hideUIData = this.GetComponent<HideUIData>();

        if (hideUIData == null)
            return;
        // Only deactivates, and null slots are skipped.
        for (int i = 0; i < hideUIData.hideDataList.Length; i++)
        {
            if (hideUIData.hideDataList[i] != null)
            {
                hideUIData.hideDataList[i].SetActive(false);

            }
        }
    }

    protected virtual void InitUI()
    { 
    }
}
