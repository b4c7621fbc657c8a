// Stand-in for the GCloud Voice SDK's engine (GCloudVoice.GetEngine()), a voice service and a
// microphone and speaker that can't be had here. It keeps the app info, the room it is in with the
// member's role, and whether the microphone and speaker are open; no sound is taken, sent or
// played. A call answers at once with a return code (0 is success); each join and quit then
// completes through its event on the next Poll(). A paused engine reports nothing until resumed.
using System.Collections.Generic;

namespace gcloud_voice
{
    public class GCloudVoice : IGCloudVoice
    {
        private const int ErrParam = 0x1001;
        private const int ErrNotInit = 0x1002;
        private const int ErrAlreadyInRoom = 0x2001;
        private const int ErrNotInRoom = 0x2002;
        private const int ErrAudience = 0x2003;

        private class Completion
        {
            public bool join;
            public string roomName;
            public int memberID;
        }

        private static GCloudVoice _engine = null;

        private readonly List<Completion> _completions = new List<Completion>();
        private string _appId;
        private string _openId;
        private bool _inited;
        private bool _paused;
        private string _roomName;
        private bool _teamRoom;
        private GCloudVoiceRole _role;
        private int _memberId;
        private bool _micOpen;
        private bool _speakerOpen;
        private int _micOpenCount;

        public static IGCloudVoice GetEngine()
        {
            if (_engine == null)
            {
                _engine = new GCloudVoice();
            }
            return _engine;
        }

        public override event JoinRoomCompleteHandler OnJoinRoomComplete;

        public override event QuitRoomCompleteHandler OnQuitRoomComplete;

        // No one's voice reaches the stand-in, so it never reports a member speaking.
#pragma warning disable 0067
        public override event MemberVoiceHandler OnMemberVoice;
#pragma warning restore 0067

        /// <summary>
        /// The room the engine is in, or null.
        /// </summary>
        public string RoomName
        {
            get { return _roomName; }
        }

        public bool IsTeamRoom
        {
            get { return _teamRoom; }
        }

        public GCloudVoiceRole Role
        {
            get { return _role; }
        }

        public bool IsMicOpen
        {
            get { return _micOpen; }
        }

        public bool IsSpeakerOpen
        {
            get { return _speakerOpen; }
        }

        /// <summary>
        /// How many times the microphone has been opened.
        /// </summary>
        public int MicOpenCount
        {
            get { return _micOpenCount; }
        }

        public override int SetAppInfo(string appID, string appKey, string openID)
        {
            _appId = appID;
            _openId = openID;
            return 0;
        }

        public override int Init()
        {
            if (string.IsNullOrEmpty(_appId) || string.IsNullOrEmpty(_openId))
            {
                return ErrParam;
            }
            _inited = true;
            return 0;
        }

        /// <summary>
        /// Reports the joins and quits made since the last call, in the order they were made.
        /// </summary>
        public override int Poll()
        {
            if (!_inited)
            {
                return ErrNotInit;
            }
            if (_paused)
            {
                return 0;
            }
            Completion[] due = _completions.ToArray();
            _completions.Clear();
            foreach (Completion completion in due)
            {
                if (completion.join)
                {
                    if (OnJoinRoomComplete != null)
                    {
                        OnJoinRoomComplete(GCloudVoiceCompleteCode.GV_ON_JOINROOM_SUCC, completion.roomName, completion.memberID);
                    }
                }
                else if (OnQuitRoomComplete != null)
                {
                    OnQuitRoomComplete(GCloudVoiceCompleteCode.GV_ON_QUITROOM_SUCC, completion.roomName, completion.memberID);
                }
            }
            return 0;
        }

        public override int SetMode(GCloudVoiceMode mode)
        {
            return _inited ? 0 : ErrNotInit;
        }

        public override int JoinTeamRoom(string roomName, int msTimeout)
        {
            return Join(roomName, true, GCloudVoiceRole.ANCHOR);
        }

        public override int JoinNationalRoom(string roomName, GCloudVoiceRole role, int msTimeout)
        {
            return Join(roomName, false, role);
        }

        /// <summary>
        /// The engine is in one room at a time; each join makes the member a new member id.
        /// </summary>
        private int Join(string roomName, bool teamRoom, GCloudVoiceRole role)
        {
            if (!_inited)
            {
                return ErrNotInit;
            }
            if (string.IsNullOrEmpty(roomName))
            {
                return ErrParam;
            }
            if (_roomName != null)
            {
                return ErrAlreadyInRoom;
            }
            _roomName = roomName;
            _teamRoom = teamRoom;
            _role = role;
            _memberId++;
            Completion completion = new Completion();
            completion.join = true;
            completion.roomName = roomName;
            completion.memberID = _memberId;
            _completions.Add(completion);
            return 0;
        }

        public override int QuitRoom(string roomName, int msTimeout)
        {
            if (_roomName == null || _roomName != roomName)
            {
                return ErrNotInRoom;
            }
            _roomName = null;
            Completion completion = new Completion();
            completion.roomName = roomName;
            completion.memberID = _memberId;
            _completions.Add(completion);
            return 0;
        }

        /// <summary>
        /// The microphone opens only in a room, and not for an audience, which only listens.
        /// </summary>
        public override int OpenMic()
        {
            if (_roomName == null)
            {
                return ErrNotInRoom;
            }
            if (_role == GCloudVoiceRole.AUDIENCE)
            {
                return ErrAudience;
            }
            _micOpen = true;
            _micOpenCount++;
            return 0;
        }

        public override int CloseMic()
        {
            _micOpen = false;
            return 0;
        }

        public override int OpenSpeaker()
        {
            if (_roomName == null)
            {
                return ErrNotInRoom;
            }
            _speakerOpen = true;
            return 0;
        }

        public override int CloseSpeaker()
        {
            _speakerOpen = false;
            return 0;
        }

        public override int Pause()
        {
            if (!_inited)
            {
                return ErrNotInit;
            }
            _paused = true;
            return 0;
        }

        public override int Resume()
        {
            if (!_inited)
            {
                return ErrNotInit;
            }
            _paused = false;
            return 0;
        }
    }
}
