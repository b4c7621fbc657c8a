// Stand-in for the GCloud Voice SDK's engine interface (namespace gcloud_voice): the modes, roles,
// completion codes, events and methods that GV calls. The engine behind it is GCloudVoice.
namespace gcloud_voice
{
    public enum GCloudVoiceMode
    {
        RealTime = 0
    }

    public enum GCloudVoiceRole
    {
        ANCHOR = 1,
        AUDIENCE = 2
    }

    public abstract class IGCloudVoice
    {
        public enum GCloudVoiceCompleteCode
        {
            GV_ON_JOINROOM_SUCC = 1,
            GV_ON_QUITROOM_SUCC
        }

        public delegate void JoinRoomCompleteHandler(GCloudVoiceCompleteCode code, string roomName, int memberID);

        public delegate void QuitRoomCompleteHandler(GCloudVoiceCompleteCode code, string roomName, int memberID);

        public delegate void MemberVoiceHandler(int[] members, int count);

        public abstract event JoinRoomCompleteHandler OnJoinRoomComplete;

        public abstract event QuitRoomCompleteHandler OnQuitRoomComplete;

        public abstract event MemberVoiceHandler OnMemberVoice;

        public abstract int SetAppInfo(string appID, string appKey, string openID);

        public abstract int Init();

        public abstract int Poll();

        public abstract int SetMode(GCloudVoiceMode mode);

        public abstract int JoinTeamRoom(string roomName, int msTimeout);

        public abstract int JoinNationalRoom(string roomName, GCloudVoiceRole role, int msTimeout);

        public abstract int QuitRoom(string roomName, int msTimeout);

        public abstract int OpenMic();

        public abstract int CloseMic();

        public abstract int OpenSpeaker();

        public abstract int CloseSpeaker();

        public abstract int Pause();

        public abstract int Resume();
    }
}
