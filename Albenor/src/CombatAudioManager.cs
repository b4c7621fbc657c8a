/*
 * Combat sound pool that registers itself as the shared instance in Start, so GetInstance returns
 * null before that.
 */
using UnityEngine;
/// <summary>
/// 战斗音效管理类
/// 播放战斗音效
/// </summary>
public class CombatAudioManager : AudioManagerBase
{
	protected static CombatAudioManager _instance;
	private CombatAudioPlayer _npcPlayer;

	public static CombatAudioManager GetInstance()
	{
		return _instance;
	}

	// Use this for initialization
	void Start()
	{
		_instance = this;
	}

	public void PlayNPCSound(int resid, bool loop = false)
	{
		if (!PlayAudioFlag)
		{
			return;
		}

		if (_npcPlayer == null)
		{
			// One player is taken once and kept for NPC sounds; it gets no completion handler and
			// never enters the active list.
			_npcPlayer = this.GetFreePlayer();
		}
		_npcPlayer.volume = this._volume;
		_npcPlayer.Mute = this._mute;
		_npcPlayer.Loop = loop;
		_npcPlayer.PlayAudio(resid);
	}

	public void StopNpcSound()
	{
		if (_npcPlayer != null)
		{
			_npcPlayer.Pause();
		}
	}
}
