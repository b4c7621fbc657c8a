/*
 * Wraps a GCloudVoice engine in a lazily created singleton that joins one voice room at a time and
 * tracks mic and speaker state. initVoice sets app info, re-running Init only when the open id
 * changes, quits any joined room and stores the new room settings. It registers the join and quit
 * callbacks once, then joins a team, anchor or audience room. Update forwards to the engine's
 * Poll, which the SDK uses to dispatch those callbacks. Start, mic, speaker and joined flags are
 * static, and outcomes reach listeners through OnAnchorJoneEvent.
 */
using UnityEngine;
using gcloud_voice;

/// <summary>
/// As raised here, IsOpenVoice is 1 on join success or quit and 0 on a failed join or a 8193
/// answer; iStatus is 1 for join outcomes and 0 for quit.
/// </summary>
public delegate void AnchorEvent(int IsOpenVoice, int roomType, int iStatus);

public class GV
{
	static GV _instance = null;

    public IGCloudVoice m_voiceengine = null;
    /// <summary>
    /// Defaults used until initVoice stores caller values; mIsMic nonzero means the user speaks,
    /// zero means listen only.
    /// </summary>
    string mRoomNumber = "1200";
    int mRoomType = 1;
    int mIsMic = 1;
    bool bAutoTeam = true;
    bool bServerAutoTeam = true;
    // Set while a join answered 8193 is retried, so the retry is made once.
    bool bRejoining = false;

    public const int _TEAM = 0;
    public const int _ANCHOR = 1;
  
    /// <summary>
    /// Static, so these flags are shared across instances and outlive any GV object; the engine
    /// flags change only when the engine call returns 0.
    /// </summary>
    static bool bIsStart = false;
    static bool bIsMicOpen = false;
    static bool bIsSpeakerOpen = false;
    static bool bHaveJoin = false;

    static IGCloudVoice.MemberVoiceHandler memberVoiceHandler;

    string mOpenId = string.Empty;

    public event AnchorEvent OnAnchorJoneEvent;

    public string _mRoomNumber
	{
		get{ return mRoomNumber; }
		set{ mRoomNumber = value; }
	}
	public int _mRoomType
	{
		get{ return mRoomType; }
		set{ mRoomType = value; }
	}

	public bool _bAutoTeam
	{
		get{ return bAutoTeam; }
		set{ bAutoTeam = value; }
	}
	
	public bool _bServerAutoTeam
	{
		get{ return bServerAutoTeam; }
		set{ bServerAutoTeam = value; }
	}
	
	public bool _bHaveJoin
	{
		get{ return bHaveJoin; }
		set{ bHaveJoin = value; }
	}
	
	/// <summary>
	/// Creates the instance on first call; later calls return the same object.
	/// </summary>
	public static GV GetInstance()
	{
		if (_instance == null) 
		{
			_instance = new GV();
		}
		return _instance;
	}

    public void PrintLog(string str)
    {
        Debug.Log(str);
    }

    public bool GetbHaveJoin()
    {
        return bHaveJoin;
    }

    public void madt(IGCloudVoice.GCloudVoiceCompleteCode code, string roomName, int memberID)
    {
        PrintLog("On madt" + code);
    }
    /// <summary>
    /// 初始化，通过appId、appKey、OpenId
    /// </summary> 
    public void initVoice(string appId, string appKey, string OpenId, int isMic, string roomNumber, int roomType)
    {
        // The engine is fetched once and reused by every later call.
        if (m_voiceengine == null)
            m_voiceengine = GCloudVoice.GetEngine();

        //如果两个人openID不一样了則重新启动sdk
        if (mOpenId != OpenId)
        {
            mOpenId = OpenId;
            // SetAppInfo runs before Init; a repeated call with the same open id skips both.
            m_voiceengine.SetAppInfo(appId,appKey, OpenId);
            m_voiceengine.Init();
        }
        
        // The joined room is quit before the new number is stored.
        if (bHaveJoin)
        {
            QuitRoom();
        }
        mRoomNumber = roomNumber;
        mRoomType = roomType;
        mIsMic = isMic;

        // bIsStart is static, so the handlers are added once. They read mRoomType and mIsMic when
        // they fire, so they see the values from the latest initVoice.
        if (!bIsStart)
        {
            bIsStart = true;
            /// 加入房间回调，在这里处理进房间各种状态如：
            /// 成功、超时、已经在房间等等
            /// IGCloudVoice.GCloudVoiceCompleteCode
            m_voiceengine.OnJoinRoomComplete += delegate (IGCloudVoice.GCloudVoiceCompleteCode code, string roomName, int memberID)
            {
                PrintLog("On Join Room With" + code + "roomType:" + mRoomType);

                // A failed join leaves bHaveJoin unchanged and reports IsOpenVoice 0 to listeners.
                if (code == IGCloudVoice.GCloudVoiceCompleteCode.GV_ON_JOINROOM_SUCC)
                {
                    bHaveJoin = true;

                    // A speaker opens the mic if it is closed, so the toggle cannot turn it off.
                    if (mIsMic != 0)
                    {
                        //打开麦克风
                        if (!bIsMicOpen)
                        {
                            OpenMicBtn_Click();
                        }

                        //打开扬声器
                        OpenSpeak(true);
                    }
                    else
                    {
                        //关闭扬声器
                        OpenSpeak(false);
                    }

                    if (OnAnchorJoneEvent != null)
                    {
                        OnAnchorJoneEvent(1, mRoomType, 1);
                    }
                }
                else
                {
                    if (OnAnchorJoneEvent != null)
                    {
                        OnAnchorJoneEvent(0, mRoomType,1);
                    }
                }
            };

            m_voiceengine.OnQuitRoomComplete += delegate (IGCloudVoice.GCloudVoiceCompleteCode code, string roomName, int memberID)
            {
                // bHaveJoin is cleared whatever code the quit reports.
                PrintLog("On Quit Room With" + code);
                if (OnAnchorJoneEvent != null)
                {
                    OnAnchorJoneEvent(1, mRoomType, 0);
                }
                bHaveJoin = false;
            };

            m_voiceengine.OnMemberVoice += delegate (int[] members, int count)
            {
            };
            
        }

        // Room choice, for example isMic 1 with roomType 0 joins a team room, isMic 1 with
        // roomType 1 joins as anchor, and isMic 0 joins the national room as audience.
        if (mIsMic != 0)
        {
            if (roomType == _TEAM)
            {
                OpenTeamRoom();
            }
            else
            {
                OpenAnchorRoom();
            }
        }
        else
        {
            OpenNationalRoom();
        }
    }

    public void QuitRoom()
    {
        int ret = 0;
        // Does nothing unless a join succeeded. Speaker and mic are closed before leaving, and
        // each flag clears only when its close returns 0.
        if (m_voiceengine != null && bHaveJoin)
        {
            if (bIsSpeakerOpen)
            {
                //关闭扬声器
                ret = m_voiceengine.CloseSpeaker();
                if (ret == 0)
                {
                    bIsSpeakerOpen = false;
                }
                PrintLog("QuitRoom close Speaker ret:" + ret);
            }
            if (bIsMicOpen)
            {
                ret = m_voiceengine.CloseMic();
                if (ret == 0)
                {
                    bIsMicOpen = false;
                }
                PrintLog("QuitRoom close Mic ret:" + ret);
            }

            // bHaveJoin stays true here; only the quit callback clears it.
            ret = m_voiceengine.QuitRoom(mRoomNumber, 15000);
            PrintLog("QuitRoom ret:" + ret);
        }
    }

    public void Update()
    {
        if (m_voiceengine != null)
        {
            // Has no effect before initVoice creates the engine.
            m_voiceengine.Poll();
        }
    }

    /// <summary>
    /// 加入主播房间
    /// </summary>
    public void OpenAnchorRoom()
    {
        // QuitRoom does not clear bHaveJoin, so this flag remains set until the quit callback
        // arrives through Poll.
        if (bHaveJoin)
        {
            QuitRoom();
        }
        m_voiceengine.SetMode(GCloudVoiceMode.RealTime);
        int ret = m_voiceengine.JoinNationalRoom(mRoomNumber, GCloudVoiceRole.ANCHOR, 15000);
        PrintLog("joinroom ret=" + ret);

        // On return code 8193 the room is quit and the join retried once.
        if (ret == 8193)
        {
            //已存在  

            if (OnAnchorJoneEvent != null)
            {
                // Listeners are told the join failed before the leave-and-retry is attempted.
                OnAnchorJoneEvent(0, mRoomType, 1);
            }

            ret = m_voiceengine.QuitRoom(mRoomNumber, 15000);
            // bRejoining limits the retry to one nested call. If the retry also gets 8193 it quits
            // again, sees bRejoining true and stops. A failed quit skips the retry.
            if (ret == 0 && !bRejoining)
            {
                bRejoining = true;
                OpenAnchorRoom();
                bRejoining = false;
            }
        }

    }
    /// <summary>
    /// 加入全民主播房间
    /// </summary>
    public void OpenNationalRoom()
    {
        if (bHaveJoin)
        {
            QuitRoom();
        }
        m_voiceengine.SetMode(GCloudVoiceMode.RealTime);
        // Joins with the AUDIENCE role, used when initVoice gets isMic 0.
        int ret = m_voiceengine.JoinNationalRoom(mRoomNumber, GCloudVoiceRole.AUDIENCE, 15000);
        PrintLog("joinroom ret=" + ret);


        if (ret == 8193)
        {
            //已存在  

            if (OnAnchorJoneEvent != null)
            {
                OnAnchorJoneEvent(0, mRoomType, 1);
            }

            ret = m_voiceengine.QuitRoom(mRoomNumber, 15000);
            if (ret == 0 && !bRejoining)
            {
                bRejoining = true;
                OpenNationalRoom();
                bRejoining = false;
            }
        }

    }
    public void OpenTeamRoom()
    {
        if (bHaveJoin)
        {
            QuitRoom();
        }
        m_voiceengine.SetMode(GCloudVoiceMode.RealTime);
        // Same flow as the anchor join, without logging the return code.
        int ret = m_voiceengine.JoinTeamRoom(mRoomNumber, 15000);

        if (ret == 8193)
        {
            //已存在  

            if (OnAnchorJoneEvent != null)
            {
                OnAnchorJoneEvent(0, mRoomType, 1);
            }

            ret = m_voiceengine.QuitRoom(mRoomNumber, 15000);
            if (ret == 0 && !bRejoining)
            {
                bRejoining = true;
                OpenTeamRoom();
                bRejoining = false;
            }
        }

    }

    /// <summary>
    /// 开启麦克风按钮
    /// </summary>
    public void OpenMicBtn_Click()
    {
        Debug.Log("Open/Close Mic btn clieck");
        
        int ret = 0;
        // Toggles: a closed mic is opened, an open mic is closed. The flag changes only when the
        // engine returns 0.
        if (!bIsMicOpen)
        {
            ret = m_voiceengine.OpenMic();
            if (ret == 0)
            {
                bIsMicOpen = true;
            }
        }
        else
        {
            // While the shared data says anchor room with role 2, an open mic is kept open and the
            // call returns without change.
            if (GVoiceShareData.GetInstance().roomType == _ANCHOR
                && GVoiceShareData.GetInstance().role == 2)
            {
                return;
            }

            //关闭麦克风
            ret = m_voiceengine.CloseMic();
            if (ret == 0)
            {
                {
                    bIsMicOpen = false;
                }
            }
        }

    }

    /// <summary>
    /// 关闭麦克风按钮
    /// </summary>
    public void CloseMicBtn_Click()
    {
        Debug.Log("Close Mic btn click");
        // The open button toggles, so it is pressed only for an open mic.
        if (bIsMicOpen)
        {
            OpenMicBtn_Click();
        }
    }

    /// <summary>
    /// 关闭扬声器按钮
    /// </summary>
    public void CloseSpeak()
    {
        // Unlike OpenSpeak, this only closes, and the flag clears only on return 0.
        int ret = m_voiceengine.CloseSpeaker();
        if (ret == 0)
        {
            bIsSpeakerOpen = false;
        }
    }

    /// <summary>
    /// 开关扬声器
    /// 主播调用isAnchor=true，非主播调用isAnchor=false
    /// </summary>
    /// <param name="isAnchor"></param>
    public void OpenSpeak(bool isAnchor)
    {
        int ret = 0;
        // A closed speaker is opened. An open one is closed and this method called again, so a
        // fully successful call always ends with the speaker open, restarting it if it was already
        // open.
        if (!bIsSpeakerOpen)
        {
            ret = m_voiceengine.OpenSpeaker();
            if (ret == 0)
            {
                bIsSpeakerOpen = true;
            }
        }
        else
        {
            ret = m_voiceengine.CloseSpeaker();
            if (ret == 0)
            {
                bIsSpeakerOpen = false;
                OpenSpeak(isAnchor);
            }
        }
    }


    /// <summary>
    /// luapp pause、resume时手动pause
    /// </summary>
    /// <param name="pauseStatus"></param>
    public void OnApplicationPause(bool pauseStatus)
    {
        Debug.Log("Voice OnApplicationPause:" + pauseStatus);
        // True pauses the engine and false resumes it; without an engine nothing happens.
        if (pauseStatus)
        {
            if (m_voiceengine == null)
                return;

            m_voiceengine.Pause();
        }
        else
        {
            if (m_voiceengine == null)
                return;

            m_voiceengine.Resume();
        }
    }
}
