/*
 * Pools CombatAudioPlayer objects: _playerList holds every player created, _avilableQueue the idle
 * ones and _activePlayerList the ones playing. Play takes an idle player or creates one, and the
 * completion handler moves it back to the queue. Play does nothing until Init runs, because _state
 * starts at its default, Initing; Release sets Closing, after which Play and completion handling
 * do nothing until Init runs again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 音效播放基类manager
/// 
/// 功能：
/// 继承该类的manager
/// 1、可播放音效，播放过程中播放完之前不可被打断
/// 2、声音播放端实现复用（减少AudioSource的生成）
/// 3、使用BundleResources.GetResources().LoadAssetAsync()接口动态加载播放音效
/// </summary>
public class AudioManagerBase : MonoBehaviour
{
	private ManagerState _state;
	/// <summary>
	/// 静音
	/// </summary>
	protected bool _mute;
	protected List<CombatAudioPlayer> _playerList = new List<CombatAudioPlayer>();
	protected Queue<CombatAudioPlayer> _avilableQueue = new Queue<CombatAudioPlayer>();
	protected List<CombatAudioPlayer> _activePlayerList = new List<CombatAudioPlayer>();

	protected float _volume = 1;
	public float volume
	{
		set
		{
			this._volume = value;
			// Reaches every created player; a reused player also gets the current value in Play.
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
	/// 初始化/清理上一次的状态
	/// </summary>
	public void Init()
	{
		_state = ManagerState.Initing;
		_avilableQueue.Clear();
		// Queues every created player, including any still in the active list.
		foreach (var p in this._playerList)
		{
			_avilableQueue.Enqueue(p);
		}
		_state = ManagerState.Normal;
	}

	/// <summary>
	/// 播放音效
	/// </summary>
	/// <param name="resId"></param>
	public void Play(int resId)
	{
		if (!playAudioFlag)
		{
			return;
		}

		if (_state != ManagerState.Normal)
		{
			return;
		}
		if (resId <= 0)
		{
			return;
		}
		var player = GetFreePlayer();
		// The handler is removed on completion or in Release, so each play adds one subscription.
		player.OnPlayComplete += this.HandleOnPlayComplete;
		player.volume = this._volume;
		player.Mute = this._mute;
		player.PlayAudio(resId);
		//播放中音效需保留引用
		this._activePlayerList.Add(player);
	}

	private void HandleOnPlayComplete(AAudioPlayer player)
	{
		// During Initing or Closing a finished player stays where it is; Init or Release rebuilds
		// the lists.
		if (_state != ManagerState.Normal)
		{
			return;
		}
		player.OnPlayComplete -= this.HandleOnPlayComplete;
		this._activePlayerList.Remove(player as CombatAudioPlayer);
		this._avilableQueue.Enqueue(player as CombatAudioPlayer);
	}
	protected enum ManagerState
	{
		Initing,
		Normal,
		Closing,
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
		// Init runs again on every reused player, not only on new ones.
		player.Init();
		return player;

	}
	protected CombatAudioPlayer CreatePlayer()
	{
		CombatAudioPlayer player = new GameObject("CombatAudioPlayer").EnsureComponent<CombatAudioPlayer>();
		player.transform.parent = this.transform;
		player.transform.localPosition = Vector3.zero;

		this._playerList.Add(player);
		return player;
	}

	public void Release()
	{
		this._state = ManagerState.Closing;
		foreach (var p in this._activePlayerList)
		{
			p.OnPlayComplete -= this.HandleOnPlayComplete;
			p.Stop();
			// Stopped players go into the queue so the loop below clears their clips together with
			// the idle ones.
			this._avilableQueue.Enqueue(p);
		}

		this._activePlayerList.Clear();

		foreach (var p in this._avilableQueue)
		{
			p.Dispose();
		}
		this._avilableQueue.Clear();
	}
	/// <summary>
	/// 是否暂停
	/// </summary>
	private bool _pause = false;
	/// <summary>
	/// 暂停
	/// </summary>
	public bool Pause
	{
		get
		{
			return _pause;
		}
		set
		{
			_pause = value;
			if (_pause)
			{
				foreach (var p in this._playerList)
				{
					p.Pause();
				}
			}
			else
			{
				// Resuming calls Play only on active players, so idle players stay paused.
				foreach (var p in this._activePlayerList)
				{
					p.Play();
				}
			}
		}
	}

	//播放音效
	private bool playAudioFlag;

	public bool PlayAudioFlag
	{
		get { return playAudioFlag; }
		set { playAudioFlag = value; }
	}
}
