using UnityEngine;

/// <summary>
/// The front of the sound managers. It builds the objects that hold them, as a scene would, with
/// the music at full volume, and hands the sounds it is asked for to the combat sound manager.
/// </summary>
public class AudioManager
{
    private static AudioManager _instance;

    private CombatAudioManager _combatAudio;

    public static AudioManager GetInstance()
    {
        if (_instance == null)
        {
            _instance = new AudioManager();
        }
        return _instance;
    }

    private AudioManager()
    {
        _combatAudio = new GameObject("CombatAudioManager").AddComponent<CombatAudioManager>();
        new GameObject("StoryAudioManager").AddComponent<StoryAudioManager>();
        new GameObject("UIFuncAudioManager").AddComponent<UIFuncAudioManager>();
        SimpleBgmManager bgm = new GameObject("SimpleBgmManager").AddComponent<SimpleBgmManager>();
        bgm.source = bgm.gameObject.AddComponent<AudioSource>();
        bgm.BgmVolume = 1;
    }

    public void PlayCombatSound(int id)
    {
        _combatAudio.Play(id);
    }
}
