/*
 * Wraps one AudioSource for pooled sound playback and reports when a clip ends or is stopped. Play
 * sets _playing and Update polls the source each frame; once the source stops by itself,
 * PlayComplete clears the flag and raises OnPlayComplete a single time. Pause and Stop clear the
 * flag first, so neither one counts as completion; Stop raises OnPlayStopped instead.
 */
using UnityEngine;

/// <summary>
/// 音效播放类
/// </summary>
public abstract class AAudioPlayer : MonoBehaviour
{

	public AudioSource source;

	protected bool _playing;

	public event OnAudioEventDele OnPlayComplete;

	public event OnAudioEventDele OnPlayStopped;

	public bool IsPlaying
	{
		get
		{
			return this.source.isPlaying;
		}
	}

	public float volume
	{
		set
		{
			this.source.volume = value;
		}
		get
		{
			return this.source.volume;
		}
	}
	public bool Mute
	{
		set
		{
			this.source.mute = value;
		}
		get
		{
			return this.source.mute;
		}
	}

	public bool Loop
	{
		set { this.source.loop = value; }
	}

	/// <summary>
	/// 暂停
	/// </summary>
	public void Pause()
	{
		this.source.Pause();
		this._playing = false;
	}
	public virtual void Init()
	{
		this.source = this.gameObject.EnsureComponent<AudioSource>();
	}
	/// <summary>
	/// 播放
	/// </summary>
	public void Play()
	{
		// Creates the source on demand, so Play also works on an instance that never had Init
		// called.
		if (this.source == null)
		{
			this.Init();
		}
		this.source.Play();
		this._playing = true;
	}


	protected void Update()
	{
		// The flag is checked first, so a player that has never played does not read its source
		// here.
		if (this._playing && !this.source.isPlaying)
		{
			this.PlayComplete();
		}
	}

	/// <summary>
	/// 停止播放
	/// </summary>
	public virtual  void Stop()
	{
		this.source.Stop();
		this._playing = false;
		if (this.OnPlayStopped != null)
		{
			this.OnPlayStopped(this);
		}
	}

	/// <summary>
	/// 清理资源
	/// </summary>
	public virtual void Dispose()
	{
		this.source.clip = null;
	}

	protected virtual void PlayComplete()
	{
		this._playing = false;
		if (this.OnPlayComplete != null)
		{
			this.OnPlayComplete(this);
		}
	}
}
