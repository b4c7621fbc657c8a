/*
 * Singleton MonoBehaviour that owns the named UIDisplayer objects and routes each UI's show, hide
 * and release through the displayer that the UI names. On Awake, each displayer in the serialized
 * list is initialised and registered by name. ShowUI places the UI in its displayer and runs its
 * open hooks, finishing at once or through an animator callback. HideUI waits for the UI's
 * background event, then parks the UI in the displayer's close layer and deactivates it. Start
 * sizes the NGUI UIRoot from the screen resolution, and named helpers close or toggle fixed layers
 * of the "Main", "Overlay" and "Dialog" displayers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AlbenorGUIManager : MonoBehaviour
{
	private static AlbenorGUIManager _instance;

	[SerializeField]
	private Camera uiCamera;

	private int manualHeight;

	public Dictionary<string, UIDisplayer> displayerDic = new Dictionary<string, UIDisplayer>();

	public List<UIDisplayer> displayerList = new List<UIDisplayer>();

	private AlbenorGUIManager()
	{
	}

	/// <summary>
	/// Finds an existing manager lazily, or creates a GameObject carrying one; when several exist,
	/// the first found is kept and the other components are destroyed.
	/// </summary>
	public static AlbenorGUIManager GetInstance()
	{
		if (AlbenorGUIManager._instance == null)
		{
			UnityEngine.Object[] managers = UnityEngine.Object.FindObjectsOfType(typeof(AlbenorGUIManager));
			if (managers == null || managers.Length == 0)
			{
				GameObject go = new GameObject("AlbenorGUIManager", new Type[]
				{
					typeof(AlbenorGUIManager)
				});
				AlbenorGUIManager._instance = go.GetComponent<AlbenorGUIManager>();
			}
			else
			{
				for (int i = 0; i < managers.Length; i++)
				{
					if (i == 0)
					{
						AlbenorGUIManager._instance = (managers[i] as AlbenorGUIManager);
					}
					else
					{
						UnityEngine.Object.Destroy(managers[i]);
					}
				}
			}
		}
		return AlbenorGUIManager._instance;
	}

	public Camera UICamera
	{
		get
		{
			return this.uiCamera;
		}
	}

	private void Awake()
	{
		this.Startup(null);
	}

	private void Start()
	{
		this.SetUICameraView();
	}

	/// <summary>
	/// Dictionary.Add throws on a duplicate displayer name, so each name in displayerList must be
	/// unique, and a second call throws because every name is already registered.
	/// </summary>
	public void Startup(object param = null)
	{
		foreach (UIDisplayer displayer in this.displayerList)
		{
			displayer.Init();
			this.displayerDic.Add(displayer.name, displayer);
		}
	}

	public void Terminate(object param = null)
	{
	}

	/// <summary>
	/// Returns null for a name that was never registered.
	/// </summary>
	public UIDisplayer GetDisplayer(string name)
	{
		if (this.displayerDic.ContainsKey(name))
		{
			return this.displayerDic[name];
		}
		return null;
	}

	/// <summary>
	/// Looks the displayer up by the name stored in the UI's Displayer member.
	/// </summary>
	public UIDisplayer GetDisplayer(AAlbenorUIBase ui)
	{
		return this.GetDisplayer(ui.Displayer);
	}

	public bool ShowUI(AAlbenorUIBase toShow)
	{
		if (this.PreOpenCheck(toShow) != UIPreOpenCheckResult.CanOpen)
		{
			return false;
		}
		UIDisplayer displayer = this.GetDisplayer(toShow);
		displayer.AddUI(toShow);
		// Exceptions from OnOpenBegin are logged rather than thrown, so the open still reaches
		// OnOpenInvoke and completion.
		try
		{
			toShow.OnOpenBegin();
		}
		catch (Exception)
		{
			UnityEngine.Debug.LogError("ui OpenBegin fail module " + toShow.Module.ModuleID + " id " + toShow.UIIndex);
		}
		toShow.OnOpenInvoke();
		if (toShow.OpenAnim == UIAnimatorType.None)
		{
			try
			{
				toShow.OnOpenComplete();
			}
			catch (Exception)
			{
				UnityEngine.Debug.LogError("ui OpenComplete fail module " + toShow.Module.ModuleID + " id " + toShow.UIIndex);
			}
		}
		else
		{
			// With an open animation, OnOpenComplete runs later, when the animator raises
			// OnAnimComplete.
			UIAnimatorBase animator = UIAnimatorFactory.CreateAnimator(toShow.OpenAnim);
			animator.OnAnimComplete += new AlbenorSimpleDele(toShow.OnOpenComplete);
			animator.Play(toShow);
		}
		return true;
	}

	public void HideUI(AAlbenorUIBase toHide)
	{
		// Subscribes before OnCloseBegin so a background event raised during the close is still
		// handled; the handler unsubscribes itself, so each hide handles one event.
		toHide.OnUIDidEnterBackground += new UIEventDele(this.HandleOnUIDidEnterBackground);
		toHide.OnCloseBegin();
		// With a close animation, completion is not triggered here.
		if (toHide.CloseAnim == UIAnimatorType.None)
		{
			toHide.OnCloseComplete();
		}
	}

	public void ReleaseUI(AAlbenorUIBase toDestroy)
	{
		UIDisplayer displayer = this.GetDisplayer(toDestroy);
		if (displayer != null)
		{
			displayer.ReleaseUI(toDestroy);
		}
		else
		{
			UnityEngine.Debug.LogError("displayer is null " + toDestroy.name);
		}
	}

	protected UIPreOpenCheckResult PreOpenCheck(AAlbenorUIBase toOpen)
	{
		return UIPreOpenCheckResult.CanOpen;
	}

	/// <summary>
	/// Moves the UI from its current layer into the displayer's close layer, then hides its
	/// GameObject.
	/// </summary>
	private void HandleOnUIDidEnterBackground(AAlbenorUIBase ui)
	{
		ui.OnUIDidEnterBackground -= new UIEventDele(this.HandleOnUIDidEnterBackground);
		UIDisplayer displayer = this.GetDisplayer(ui);
		displayer.RemoveUI(ui);
		ui.gameObject.SetActive(false);
	}

	public int ManualHeight
	{
		get
		{
			return this.manualHeight;
		}
	}

	/// <summary>
	/// Only the listed resolutions override the UIRoot's manualHeight; otherwise it keeps its own
	/// value, and that value replaces the 720 default at the end. For example, 1280x800 gives
	/// aspect 1.6 and height 800, and 1280x768 gives about 1.6667 and height 770.
	/// </summary>
	private void SetUICameraView()
	{
		UIRoot root = base.GetComponent<UIRoot>();
		this.manualHeight = 720;
		float aspect = (float)Screen.width / (float)Screen.height;
		if (Screen.width == 1024 && Screen.height == 768)
		{
			root.manualHeight = 960;
		}
		else if (Screen.width == 2048 && Screen.height == 1536)
		{
			root.manualHeight = 960;
		}
		else if (Screen.width == 1920 && Screen.height == 1152)
		{
			root.manualHeight = 770;
		}
		else if (aspect == 1.6f)
		{
			root.manualHeight = 800;
		}
		else if (Mathf.Abs(aspect - 1.66666f) < 0.001f)
		{
			root.manualHeight = 770;
		}
		this.manualHeight = root.manualHeight;
	}

	public void CloseUIWhenEnterInstance()
	{
		UIDisplayer displayer = this.GetDisplayer("Main");
		UI2DLayer layer = displayer.GetLayer("main");
		layer.CloseAll(-1);
	}

	public void HideUIWhenEnterInstance(bool isHide)
	{
		UIDisplayer displayer = this.GetDisplayer("Main");
		UI2DLayer layer = displayer.GetLayer("main");
		layer.gameObject.SetActive(!isHide);
	}

	public void HideUIWhenDialog(bool isHide)
	{
		UIDisplayer displayer = this.GetDisplayer("Main");
		UI2DLayer layer = displayer.GetLayer("main");
		layer.gameObject.SetActive(!isHide);
		layer = displayer.GetLayer("joyStick");
		layer.gameObject.SetActive(!isHide);
		layer = displayer.GetLayer("under_main");
		layer.gameObject.SetActive(!isHide);
	}

	/// <summary>
	/// A moduleID of -1 closes everything, while any other ID closes every UI except those of that
	/// module. For example, CloseAll(5) keeps module 5's UIs open in the Main and Dialog layers.
	/// </summary>
	public void CloseUIWhenBackToMainMenu(int moduleID)
	{
		UIDisplayer displayer = this.GetDisplayer("Overlay");
		UI2DLayer layer = displayer.GetLayer("main");
		layer.CloseAll(-1);
		displayer = this.GetDisplayer("Main");
		layer = displayer.GetLayer("joyStick");
		layer.CloseAll(-1);
		layer = displayer.GetLayer("under_main");
		layer.CloseAll(-1);
		layer = displayer.GetLayer("main");
		layer.CloseAll(moduleID);
		layer = displayer.GetLayer("upon_main");
		layer.CloseAll(moduleID);
		layer = displayer.GetLayer("Tip");
		layer.CloseAll(moduleID);
		displayer = this.GetDisplayer("Dialog");
		layer = displayer.GetLayer("main");
		layer.CloseAll(moduleID);
	}

	/// <summary>
	/// Hides all three displayers, and OnScriptEnd below shows them again.
	/// </summary>
	public void OnScriptBegin()
	{
		UIDisplayer displayer = this.GetDisplayer("Overlay");
		displayer.gameObject.SetActive(false);
		displayer = this.GetDisplayer("Main");
		displayer.gameObject.SetActive(false);
		displayer = this.GetDisplayer("Dialog");
		displayer.gameObject.SetActive(false);
	}

	public void OnScriptEnd()
	{
		UIDisplayer displayer = this.GetDisplayer("Overlay");
		displayer.gameObject.SetActive(true);
		displayer = this.GetDisplayer("Main");
		displayer.gameObject.SetActive(true);
		displayer = this.GetDisplayer("Dialog");
		displayer.gameObject.SetActive(true);
	}
}
