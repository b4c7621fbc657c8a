/*
 * Background-music manager that loads clips by id and fades the AudioSource volume in Update.
 * PlayBgm switches to the new clip as soon as it loads and fades it in. CrossFade first fades the
 * current clip to zero and holds the switch until that fade-out ends. The shared instance is set
 * in Start.
 */
using UnityEngine;
using Albenor.Commons.Bundles;

public class SimpleBgmManager : ABgmManager
{
	protected static SimpleBgmManager _instance;

	protected AudioClip _prevBgmRes;
	protected AudioClip _curBgmRes;
	protected int _prevBgm;
	protected int _curBgm;
	public int CurBgm
	{
		get
		{
			return _curBgm;
		}
	}
	protected float _targetVolume;
	protected bool _fading;

	protected bool _crossFading;

	public static SimpleBgmManager GetInstance()
	{
		return _instance;
	}

	public override void PlayBgm(int bgmResId)
	{
		if (bgmResId <= 0)
		{
			return;
		}
		if (this._curBgmRes != null && bgmResId == this._curBgm)
		{
			//重复播放
			return;
		}
		this.LoadBgmRes(bgmResId, this.HandleBgmResReady);
	}

	public void LoadBgmRes(int bgmResId, System.Action resHandler)
	{
		this._prevBgmRes = this._curBgmRes;
		this._prevBgm = this._curBgm;
		// _curBgm changes before the load ends; on failure it becomes 0, so that id is no longer
		// treated as current.
		this._curBgm = bgmResId;
		var req = BundleResources.GetResources().LoadAssetAsync<AudioClip>("Sounds" + "/" + bgmResId.ToString());
		req.OnCallback((r) =>
		{

			if (!string.IsNullOrEmpty(r.Error))
			{
				Debug.LogWarningFormat("播放背景音乐 [{0}] 失败.Error：{1}", bgmResId.ToString(), r.Error);
				//播放失败不继续走流程
				this._curBgm = 0;
				return;
			}
			this._curBgmRes = r.Result;
			resHandler();
		});
	}

	protected void HandleBgmResReady()
	{
		this.source.clip = this._curBgmRes;
		this.source.loop = true;
		this.FadeTo(this.BgmVolume);
		this.Mute = false;
		this.ReleasePrev();
	}

	protected void ReleasePrev()
	{
		if (this._prevBgmRes != null)
		{
			this._prevBgmRes = null;
		}
	}

	public override void CrossFade(int bgmResId)
	{
		if (bgmResId <= 0)
		{
			return;
		}
		//相同id的背景音乐不替换
		if (this._curBgmRes != null && bgmResId == this._curBgm)
		{
			return;
		}
		if (this._curBgmRes != null)
		{
			//淡出旧bgm
			FadeTo(0);
			// Starting the next clip waits for this flag to clear at the end of the fade-out.
			this._crossFading = true;
		}
		//加载新bgm
		LoadBgmRes(bgmResId, this.TryStartNext);
	}

	public void FadeTo(float targetVolume)
	{
		this._targetVolume = targetVolume;
		this._fading = true;

		// Starts a stopped source at volume 0 so a fade-in rises from silence; this never happens
		// for a fade-out or while PlayBgmFlag is off.
		if (playBgmFlag && !source.isPlaying && targetVolume > 0)
		{
			source.volume = 0;
			source.loop = true;
			source.Play();
		}

	}

	protected void TryStartNext()
	{

		// While _crossFading is set this does nothing; Update calls it again once the fade-out
		// ends.
		if (this._curBgmRes != null && !this._crossFading)
		{
			source.clip = this._curBgmRes;
			this.FadeTo(this.BgmVolume);
			this.Mute = false;
			this.ReleasePrev();
		}
	}

	void Update()
	{
		if (this._fading)
		{
			// Each frame closes a share deltaTime*FadeSpeed of the remaining gap, e.g. from 0
			// toward 1 at 0.02 seconds and FadeSpeed 1 the first step is 0.02.
			this.source.volume = Mathf.Lerp(this.source.volume, this._targetVolume, Time.deltaTime * this.FadeSpeed);
			// Within 0.05 of the target the volume snaps to it and the fade ends; a fade to zero
			// also stops the source.
			if (Mathf.Abs(this.source.volume - this._targetVolume) < 0.05f)
			{
				this._fading = false;
				this.source.volume = this._targetVolume;
				//淡出结束停止音效
				if (this._targetVolume == 0)
				{
					this.source.Stop();
					if (this._crossFading)
					{
						this._crossFading = false;
						this.TryStartNext();
					}

				}
			}
		}
	}


	// Use this for initialization
	void Start()
	{
		_instance = this;
	}

	public override void Release()
	{
		this.ReleasePrev();
	}

	public void MuteBgm(bool mute)
	{
		Mute = mute;
	}

	//播放bgm
	private bool playBgmFlag;

	public bool PlayBgmFlag
	{
		get { return playBgmFlag; }
		set
		{
			playBgmFlag = value;
			if (playBgmFlag)
			{
				source.Play();
			}
			else
			{
				source.Stop();
			}

		}
	}
}
