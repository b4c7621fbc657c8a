/*
 * Standalone pool of CombatAudioPlayer objects for UI sounds: idle players wait in a queue,
 * playing ones sit in the active list, and a completion handler moves each one back. It has no
 * manager state and no id range check, so Play works whenever PlayAudioFlag is set. The shared
 * instance is set in Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
/// <summary>
/// UI功能音效管理类
/// 播放UI音效
/// </summary>
public class UIFuncAudioManager : MonoBehaviour
{
	protected static UIFuncAudioManager _instance;
	protected bool _mute;
	protected List<CombatAudioPlayer> _playerList = new List<CombatAudioPlayer>();
	private Queue<CombatAudioPlayer> _avilableQueue = new Queue<CombatAudioPlayer>();
	protected List<CombatAudioPlayer> _activePlayerList = new List<CombatAudioPlayer>();
	protected float _volume = 1;

	public static UIFuncAudioManager GetInstance()
	{
		return _instance;
	}


	// Use this for initialization
	void Start()
	{
		_instance = this;
	}

	/// <summary>
	/// 初始化/清理上一次的状态
	/// </summary>
	public void Init()
	{
		// Rebuilds the idle queue from the created players that are not playing.
		this._avilableQueue = new Queue<CombatAudioPlayer>();
		foreach (var p in this._playerList)
		{
			if (!this._activePlayerList.Contains(p))
			{
				this._avilableQueue.Enqueue(p);
			}
		}
	}

	public float volume
	{
		set
		{
			this._volume = value;
			// Reaches every created player, idle or active; Play also applies it to the chosen
			// player.
			foreach (var p in this._playerList)
			{
				p.volume = this._volume;
			}
		}
		get
		{
			return this._volume;
		}
	}

	public bool Mute
	{
		set
		{
			_mute = value;
			foreach (var p in this._playerList)
			{
				p.Mute = this._mute;
			}
		}
		get
		{
			return this._mute;
		}
	}

	/// <summary>
	/// 播放音效
	/// </summary>
	/// <param name="resId"></param>
	public void Play(int resId)
	{
		if(!playAudioFlag)
		{
			return;
		}
		var player = GetFreePlayer();
		player.OnPlayComplete += this.HandleOnPlayComplete;
		player.volume = this._volume;
		player.Mute = this._mute;
		// Added before PlayAudio, so if completion is reported during that call the handler still
		// finds the player in the list.
		this._activePlayerList.Add(player);
		player.PlayAudio(resId);
	}

	private void HandleOnPlayComplete(AAudioPlayer player)
	{
		// Unsubscribing stops a reused player from calling this handler twice.
		player.OnPlayComplete -= this.HandleOnPlayComplete;
		this._activePlayerList.Remove(player as CombatAudioPlayer);
		this._avilableQueue.Enqueue(player as CombatAudioPlayer);
	}

	protected CombatAudioPlayer GetFreePlayer()
	{
		CombatAudioPlayer player = null;
		// 播放copy一份
		if (this._avilableQueue.Count > 0)
		{
			player = this._avilableQueue.Dequeue();
		}
		else
		{
			player = this.CreatePlayer();
		}
		player.Init();
		return player;

	}
	protected CombatAudioPlayer CreatePlayer()
	{
		// New players become children of this manager at its origin and join _playerList so volume
		// and mute changes reach them.
		CombatAudioPlayer player = new GameObject("UIAudioPlayer").EnsureComponent<CombatAudioPlayer>();
		player.transform.parent = this.transform;
		player.transform.localPosition = Vector3.zero;

		this._playerList.Add(player);
		return player;
	}

	//播放音效
	private bool playAudioFlag;

	public bool PlayAudioFlag
	{
		get { return playAudioFlag; }
		set { playAudioFlag = value; }
	}
}
