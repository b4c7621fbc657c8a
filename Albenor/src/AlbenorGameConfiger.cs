/*
 * Keeps the client's version numbers and build settings on one scene component and formats them as
 * version strings. GetInstance caches the first instance found in the scene; if none exists, it
 * attaches one to an object named "EntryObject", creating that object when it is absent.
 * ExecuteInEditMode makes the component run in the editor as well as in play mode. OnBuild and
 * UpdateVersion are the only methods here that change the version fields.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AlbenorGameConfiger : MonoBehaviour
{ 
    //由于结构改变需要重新打包就加1
    public const int APK_CODE_VERSION = 1;
    //由于Resource结构改变需要从线上重新下载资源就加1
    public const int RES_VERSION = 1;

    private static AlbenorGameConfiger _instance = null;
    public static AlbenorGameConfiger GetInstance()
    {
        if(_instance == null)
        {
            // The lookup runs again whenever the cached reference compares equal to null, which
            // includes the case where the component was destroyed.
            _instance = FindObjectOfType<AlbenorGameConfiger>();
        }
        if(_instance == null)
        {
            var go = GameObject.Find("EntryObject");
            if(go == null)
            {
                go = new GameObject("EntryObject");
            }
            _instance = AlbenorGeneralUtils.EnsureComponent<AlbenorGameConfiger>(go);
        }
        return _instance;
    }
    //客户端版本组成发生改变的话要改updateManager里的逻辑
    //客户端版本发生改变的时候就操作
    public int mainVersion = 0;
    public int subVersion = 0;
    public int miniVersion = 0;
    public int build = 0;
    public int resVersion = 0;
    public bool useObb = false;
    public string externalVersion;

    public bool showVersion = false;

    protected const string VERSION_FORMAT = "{0}.{1}.{2}.{3}.{4}";

    /// <summary>
    /// Joins all five parts with dots; for example, main 1, sub 2, mini 3, build 45 and res 6 give
    /// "1.2.3.45.6".
    /// </summary>
    public string VersionString 
    { 
        get
        { 
            //拷贝路径使用到key，是否应该把资源号放到key中或者别的地方，目前工具是不包括resversion的
            return string.Format(VERSION_FORMAT,mainVersion,subVersion,miniVersion,build,resVersion);
        }
    }
    
    protected const string PUBLISH_VERSION_FORMAT = "{0}.{1}.{2}";
    /// <summary>
    /// Leaves out build and resVersion, so the same numbers give "1.2.3".
    /// </summary>
    public string PublishVersionString 
    { 
        get
        { 
            return string.Format(PUBLISH_VERSION_FORMAT,mainVersion,subVersion,miniVersion);
        }
    }
    
    public GameOperatorType operaterType;
    
    public ClientDataType clientDataType;

    public void OnBuild()
    {
        ++ build;
        // Each new build starts its resource number again from zero.
        resVersion = 0;
    }

    /// <summary>
    /// The array must hold at least five entries, in the order main, sub, mini, build, res; a
    /// shorter array throws IndexOutOfRangeException, and extra entries are ignored.
    /// </summary>
    public void UpdateVersion(int[] versionId)
    {
        mainVersion     = versionId[0];
        subVersion      = versionId[1];
        miniVersion     = versionId[2];
        build           = versionId[3];
        resVersion      = versionId[4];
    }
}
