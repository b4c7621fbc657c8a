/*
 * Tests SoundTrigger on a UIButton object. The trigger's chosen event plays sound id 1001 through
 * the combat audio manager, counted as the change in playing players. That event is delivered by
 * SendMessage or by activating and deactivating the object. A repeated hover or press plays once,
 * the Custom trigger plays only on an explicit Play call, and a disabled trigger or button plays
 * nothing.
 */
using UnityEngine;
using Xunit;

public class AudioTriggerTests
{
    /// <summary>
    /// Wraps the event to fire so Sounds can count players before and after it.
    /// </summary>
    private delegate void Send();

    private CombatAudioManager _combat;

    /// <summary>
    /// A button with a sound trigger, the combat sounds ready and their clip loaded.
    /// </summary>
    private SoundTrigger Button(SoundTrigger.Trigger trigger)
    {
        Host.Frames(1);
        _combat = AudioTests.Ready(CombatAudioManager.GetInstance());
        // Playing the clip once and waiting loads it, so trigger sounds later start at once and
        // count without waiting a frame.
        _combat.Play(1001);
        Host.RunUntil(delegate { return AudioTests.Playing(_combat) == 1; });
        GameObject go = new GameObject("Button");
        go.AddComponent<UIButton>();
        SoundTrigger sound = go.AddComponent<SoundTrigger>();
        sound.id = 1001;
        sound.trigger = trigger;
        return sound;
    }

    /// <summary>
    /// Returns how many more players are playing after send than before.
    /// </summary>
    private int Sounds(Send send)
    {
        int before = AudioTests.Playing(_combat);
        send();
        return AudioTests.Playing(_combat) - before;
    }

    [Fact]
    public void AClickedButtonPlaysItsSoundThroughTheAudioManager()
    {
        SoundTrigger sound = Button(SoundTrigger.Trigger.OnClick);
        Assert.Equal(1, Sounds(delegate { sound.SendMessage("OnClick"); }));
        Assert.Equal(0, Sounds(delegate { sound.SendMessage("OnPress", true); }));
    }

    [Fact]
    public void EachTriggerPlaysOnItsOwnEventOnce()
    {
        SoundTrigger sound = Button(SoundTrigger.Trigger.OnMouseOver);
        Assert.Equal(1, Sounds(delegate { sound.SendMessage("OnHover", true); }));
        // A second OnHover(true) with no OnHover(false) between plays nothing, and OnSelect does
        // not count as hover.
        Assert.Equal(0, Sounds(delegate { sound.SendMessage("OnHover", true); }));
        Assert.Equal(0, Sounds(delegate { sound.SendMessage("OnHover", false); }));
        Assert.Equal(0, Sounds(delegate { sound.SendMessage("OnSelect", true); }));

        sound.trigger = SoundTrigger.Trigger.OnMouseOut;
        // OnMouseOut also answers OnSelect(false).
        Assert.Equal(1, Sounds(delegate { sound.SendMessage("OnSelect", false); }));

        sound.trigger = SoundTrigger.Trigger.OnPress;
        Assert.Equal(1, Sounds(delegate { sound.SendMessage("OnPress", true); }));
        Assert.Equal(0, Sounds(delegate { sound.SendMessage("OnPress", true); }));

        sound.trigger = SoundTrigger.Trigger.OnRelease;
        Assert.Equal(1, Sounds(delegate { sound.SendMessage("OnPress", false); }));

        sound.trigger = SoundTrigger.Trigger.OnDisable;
        // OnDisable and OnEnable respond to the object's own activation rather than to a message.
        Assert.Equal(1, Sounds(delegate { sound.gameObject.SetActive(false); }));
        sound.trigger = SoundTrigger.Trigger.OnEnable;
        Assert.Equal(1, Sounds(delegate { sound.gameObject.SetActive(true); }));

        sound.trigger = SoundTrigger.Trigger.Custom;
        Assert.Equal(0, Sounds(delegate { sound.SendMessage("OnClick"); }));
        Assert.Equal(1, Sounds(delegate { sound.Play(); }));
    }

    [Fact]
    public void NoSoundWhenTheTriggerOrItsButtonIsDisabled()
    {
        SoundTrigger sound = Button(SoundTrigger.Trigger.OnClick);
        sound.GetComponent<UIButton>().isEnabled = false;
        Assert.Equal(0, Sounds(delegate { sound.SendMessage("OnClick"); }));
        sound.GetComponent<UIButton>().isEnabled = true;
        sound.enabled = false;
        Assert.Equal(0, Sounds(delegate { sound.SendMessage("OnClick"); }));
        sound.enabled = true;
        Assert.Equal(1, Sounds(delegate { sound.SendMessage("OnClick"); }));
    }
}
