/*
 * Base for background-music managers: subclasses supply loading, cross-fading and release, and
 * this class gives mute, volume and transport controls over a single AudioSource, with FadeSpeed
 * left for subclasses to apply.
 */
using UnityEngine;

public abstract class ABgmManager : MonoBehaviour
{
	public AudioSource source;
	public float BgmVolume;

	protected bool _mute;
	public bool Mute
	{
		set
		{
			this._mute = value;
			source.mute = value;
		}
		get
		{
			return this._mute;
		}
	}

	protected bool _curVolume;
	public float CurVolume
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

	public float FadeSpeed = 1;

	public abstract void PlayBgm(int bgmResId);

	public abstract void CrossFade(int bgmResId);

	public virtual void Stop()
	{
		this.source.Stop();
	}

	public virtual void Pause()
	{
		this.source.Pause();
	}
	public void UnPause()
	{
		this.source.UnPause();
	}

	public abstract void Release();
}
