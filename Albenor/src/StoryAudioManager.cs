using UnityEngine;
/// <summary>
/// Story音效管理类
/// 播放Story音效
/// </summary>
public class StoryAudioManager : AudioManagerBase
{
	/// <summary>
	/// Set in Start, so GetInstance returns null before the first frame of this component.
	/// </summary>
	protected static StoryAudioManager _instance;

	public static StoryAudioManager GetInstance()
	{
		return _instance;
	}

	// Use this for initialization
	void Start()
	{
		_instance = this;
	}
}
