/*
 * Shows an icon by id on the UISprite on the same object, loading atlases through AtlasManager.
 * Setting IconID, whether directly, through Content or through SetIcon, subscribes to the
 * manager's shared atlas-ready event and requests the icon's atlas. When that atlas arrives,
 * OnRequestAtlasHandler applies the atlas and sprite name, optionally fits the size, unsubscribes
 * and raises OnIconSetComplete. Each frame, Update shows a spinning loading marker while a request
 * is pending if UseLoading enabled it, and copies the content's cooldown progress into mCDSprite.
 */
using UnityEngine;

[RequireComponent(typeof(UISprite))]
public class UIIcon : MonoBehaviour
{
    
    public event AlbenorSimpleDele OnIconSetComplete;

    public static void SetIcon(UISprite sprite, int iconId)
    {
        UIIcon curIconScript = NGUITools.AddMissingComponent<UIIcon>(sprite.gameObject);
        curIconScript.IconID = iconId;
    }

    /// <summary>
    /// _sprite is only set in Start, so this needs Start or an IconID assignment to have run first.
    /// </summary>
    public void SetDimensions(int w, int h)
    {
        _sprite.SetDimensions(w, h);
    }
    
    /// <summary>
    /// 展示技能特效 返回 gameObject
    /// </summary>
    /// <returns></returns>
    public GameObject ShowSkillEff()
    {
        // Without a skillEff child, the previously found object is returned, or null if none was
        // ever found.
        Transform tran = transform.FindChild("skillEff");
        if (tran)
        {
            showSkillEff = true;
            firstShow = true;
            skillEffObj = tran.gameObject;
        }
        return skillEffObj;
    }

    private UISprite _mSprite;
    private UISprite _sprite
    {
        get { return _mSprite; }
        set { _mSprite = value; }
    }
    public UISprite UISprite
    {
        get
        {
            return _sprite;
        }
    }

    
    public UISprite mCDSprite;

    private IIconContent mContent;
    public IIconContent Content { 
        get {
            return mContent;
        }
        set {
            mContent = value;
            if (mContent != null)
            {
                IconID = mContent.IconRes;
            }
        }
    }

    private int _iconId;
    public int IconID {
        get
        {
            return _iconId;
        }
        set
        {
            // Start may not have run yet, for example right after SetIcon adds the component, so
            // it runs here to cache the sprite.
            if (!isStart) Start();
            _iconId = value;
            // Id 0 clears the sprite without requesting anything.
            if (_iconId == 0)
            {
                _sprite.atlas = null;
                _sprite.spriteName = string.Empty;
                return;
            }

            _needShowLoading = true;
            // Subscribing before the request lets a reply raised during RequestAtlas itself still
            // reach the handler.
            SetDelegate(true);
            AtlasManager.GetInstance().RequestAtlas(AtlasManager.GetAtlasId(_iconId));
        }
    }
    
    private bool isStart = false;


    private bool _needShowLoading = false;
    private bool _useLoading = false;
    public void UseLoading(bool useLoading)
    {
        _useLoading = useLoading;
    }

    public bool mMakePerfect = false;

    void Start()
    {
        _sprite = (UISprite)GetComponent(typeof(UISprite));
        isStart = true;
        // Start switches useCd on whatever the inspector value was, so Update's cooldown fill is
        // active.
        useCd = true;
    }

    void OnDisable()
    {
        if (skillEffObj != null)
        {
            skillEffObj.SetActive(false);
        }
    }

    void OnDestroy()
    {
        SetDelegate(false);
        _sprite = null;
        mCDSprite = null;
        if (null != mContent)
        {
            mContent = null;
        }
        _iconId = -1;
        isStart = false;
    }

    private bool showSkillEff = false;

    private UISprite loadingSpirte;

    public UIAtlas loadingAtlas;
    public bool useCd = false;
    private GameObject skillEffObj;
    private bool firstShow = false;

    void OnRequestAtlasHandler(UIAtlas atlas, string resId)
    {
        if (atlas == null) return;
        // Every icon listens to the same event, so once started, replies for a different atlas id
        // are ignored; a null atlas also leaves the request pending.
        if (isStart && !resId.Equals(AtlasManager.GetAtlasId(_iconId))) return;
        _needShowLoading = false;
        _sprite.atlas = atlas;
        _sprite.spriteName = AtlasManager.GetSpriteName(_iconId);
        if (mMakePerfect)
        {
            // Example: an 80x60 sprite gives an 80x80 box. After MakePixelPerfect to a native
            // 100x50, scale is 0.5 and 80 x 0.5 = 40 fits, so the icon becomes 80x40. A native
            // 50x100 gives scale 2, and 160 exceeds 80, so the icon becomes 40x80.
            int w = _sprite.width;
            int h = _sprite.height;
            if (w > h) h = w;
            else w = h;
            _sprite.MakePixelPerfect();
            float scale = _sprite.height * 1f / _sprite.width;//sprite的等比
            if (w * scale > h)
            {
                _sprite.width = Mathf.RoundToInt(h / scale);
                _sprite.height = h;
            }
            else
            {
                _sprite.height = Mathf.RoundToInt(w * scale);
                _sprite.width = w;
            }
        }
        SetDelegate(false);

        if (OnIconSetComplete != null)
        {
            OnIconSetComplete();
        }
    }

    void SetDelegate(bool isAdd)
    {
        if (isAdd)
        {
            // Removing before adding keeps a single subscription when IconID is set repeatedly.
            AtlasManager.GetInstance().RequestAtlasOkEvent -= OnRequestAtlasHandler;
            AtlasManager.GetInstance().RequestAtlasOkEvent += OnRequestAtlasHandler;
        }
        else
        {
            AtlasManager.GetInstance().RequestAtlasOkEvent -= OnRequestAtlasHandler;
        }
    }


    protected void CreateLoadingSprite()
    {
        if (loadingAtlas == null) return;
        // The marker is a child of the icon sprite at the same size, drawn one depth above it, and
        // it spins without end under a looping rotation tween.
        GameObject go = new GameObject("alert_loading_mark");
        go.layer = this.gameObject.layer;
        loadingSpirte = go.AddComponent<UISprite>();
        loadingSpirte.transform.parent = _sprite.transform;
        loadingSpirte.transform.localPosition = Vector3.zero;
        loadingSpirte.transform.localScale = Vector3.one;
        loadingSpirte.width = _sprite.width;
        loadingSpirte.height = _sprite.height;
        loadingSpirte.depth = _sprite.depth + 1;
        loadingSpirte.atlas = loadingAtlas;
        loadingSpirte.spriteName = "alert_loading_mark";
        TweenRotation tr = TweenRotation.Begin(go, 1f, Quaternion.Euler(0, 0, -1));
        tr.to = new Vector3(0, 0, -359);
        tr.style = UITweener.Style.Loop;
    }

    protected void DestroyLoadingSprite()
    {
        if (loadingAtlas != null)
        {
            Destroy(loadingSpirte.gameObject);
        }
    }


    protected void Update()
    {

        if (_useLoading)
        {
            // The marker exists only while a request is pending; once the handler clears
            // _needShowLoading, the next frame destroys it.
            if (_needShowLoading)
            {
                if (loadingSpirte == null)
                {
                    CreateLoadingSprite();
                }
            }
            else
            {
                if (loadingSpirte != null)
                {
                    DestroyLoadingSprite();
                }
            }
        }

        if (useCd)
        {
            if (mContent != null && mContent.HaveCD && mCDSprite != null)
            {
                mCDSprite.fillAmount = mContent.CDProgress;
            }
        }
    }
}
