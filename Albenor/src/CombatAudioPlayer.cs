/*
 * Plays a clip loaded asynchronously from "Sounds/<name>", e.g. resId 1203 loads "Sounds/1203". An
 * empty name or a load error reports completion at once, so a pooling manager gets the player
 * back.
 */
using UnityEngine;
using Albenor.Commons.Bundles;

public class CombatAudioPlayer : AAudioPlayer
{
	/// <param name="resId">加载资源id</param>
	public void PlayAudio(int resId)
	{
		this.PlayAudio(resId.ToString());
	}

	public void PlayAudio(string resName)
	{
		if (string.IsNullOrEmpty(resName))
		{
			this.PlayComplete();
			return;
		}
		var req = BundleResources.GetResources().LoadAssetAsync<AudioClip>("Sounds" + "/" + resName);
		req.OnCallback((r) =>
		{
			if (!string.IsNullOrEmpty(r.Error))
			{
				this.PlayComplete();
				Debug.LogWarningFormat("播放音乐 [{0}] 失败.Error：{1}", resName, r.Error);
				return;
			}
			this.source.clip = r.Result;
			this.Play();
		});
	}
}
