/*
 * Drives NGUI-based helpers placed under the Main displayer's main layer. These cover icons that
 * load atlases, atlas requests retried after a failure, dialog animation and hiding, and container
 * and number animations. A wrap content list, a popup list, the joystick, resolution and anchoring
 * helpers, the progress bar, colour tables and particle helpers are tested too. Most tests build
 * their objects with Child, which also starts the host, and then step frames so the components run
 * their updates. Tests that change the screen resolution, the input state or the bundle resources
 * put them back in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Albenor.Commons.Bundles;
using UnityEngine;
using Xunit;

public class UIHelperTests
{
    /// <summary>
    /// An icon content with a fixed icon id and a cool-down that follows progress.
    /// </summary>
    private class Skill : IIconContent
    {
        public float progress;

        public int IconRes
        {
            get { return 10000007; }
        }

        public bool HaveCD
        {
            get { return true; }
        }

        public float CDProgress
        {
            get { return progress; }
        }
    }

    /// <summary>
    /// An empty subclass used as the container's item component.
    /// </summary>
    private class Item : ASUIItemBase
    {
    }

    /// <summary>
    /// Rows get this component through WrapItemType and keep the data they were last given.
    /// </summary>
    private class Row : MonoBehaviour, IWrapUpdate
    {
        public object shown;

        public void UpdateItem(object data)
        {
            shown = data;
        }
    }

    /// <summary>
    /// A new object under a layer of the Main displayer, or under another object.
    /// </summary>
    private static GameObject Child(Transform parent, string name, params Type[] components)
    {
        Host.Start();
        GameObject go = new GameObject(name, components);
        go.transform.parent = parent != null ? parent : AlbenorGUIManager.GetInstance().GetDisplayer("Main").GetLayer("main").transform;
        return go;
    }

    [Fact]
    public void AnIconLoadsItsAtlasWithASpinnerThenShowsItsSpriteAndCoolDown()
    {
        UISprite sprite = Child(null, "icon", typeof(UISprite)).GetComponent<UISprite>();
        // Atlas 2000 is missing, so its icon keeps spinning.
        UIIcon.SetIcon(sprite, 20000001);
        // SetIcon adds a UIIcon to the sprite's object, which the test fetches to watch it.
        UIIcon icon = sprite.GetComponent<UIIcon>();
        int completed = 0;
        icon.OnIconSetComplete += () => completed++;
        // Loading is turned on and given an atlas, so the spinner can be built while atlas 2000
        // stays missing.
        icon.UseLoading(true);
        icon.loadingAtlas = new GameObject("loading").AddComponent<UIAtlas>();
        Host.Frames(3);
        // The spinner is a child named alert_loading_mark that turns through a TweenRotation.
        Assert.NotNull(sprite.transform.Find("alert_loading_mark").GetComponent<TweenRotation>());

        // Icon ids split into an atlas and a sprite: the asserts expect 10000005 to give atlas
        // 1000 and sprite 5.
        icon.IconID = 10000005;
        Host.RunUntil(() => completed == 1);
        Assert.Equal("1000", sprite.atlas.name);
        Assert.Equal("5", sprite.spriteName);
        Host.Frames(1);
        // The spinner is gone one frame after the icon is set.
        Assert.Null(sprite.transform.Find("alert_loading_mark"));

        // The atlas is cached, so a second icon on it is set at once.
        UIIcon other = Child(null, "skill", typeof(UIIcon)).GetComponent<UIIcon>();
        other.mCDSprite = Child(other.transform, "cd", typeof(UISprite)).GetComponent<UISprite>();
        Skill skill = new Skill();
        // Setting Content takes the id 10000007 from it, which gives sprite 7 on the already
        // loaded atlas 1000, with no frame in between.
        other.Content = skill;
        Assert.Same(sprite.atlas, other.UISprite.atlas);
        Assert.Equal("7", other.UISprite.spriteName);
        skill.progress = 0.25f;
        Host.Frames(1);
        // The cool-down sprite's fill follows CDProgress on the next frame.
        Assert.Equal(0.25f, other.mCDSprite.fillAmount);

        // Id 0 clears both the atlas and the sprite name.
        icon.IconID = 0;
        Assert.Null(sprite.atlas);
        Assert.Equal("", sprite.spriteName);
    }

    [Fact]
    public void AnAtlasThatFailedToLoadIsLoadedOnTheNextRequest()
    {
        Host.Start();
        List<string> loaded = new List<string>();
        AtlasManager.RequestAtlasDelegate handler = (atlas, id) => loaded.Add(id);
        AtlasManager.GetInstance().RequestAtlasOkEvent += handler;
        try
        {
            // Atlas 7001 is in no bundle at first, then a bundle brings it.
            AtlasManager.GetInstance().RequestAtlas("7001");
            // This first request fails, since no bundle holds the atlas yet.
            Host.Frames(1);
            string root = Path.Combine(Host.PersistentDataPath, "atlases");
            // One bundle, ui/7001, with no dependencies; its file is written under the name the
            // bundle's description gives.
            BundleManifest manifest = BundleManifest.Parser("{\"bundles\": [{\"name\": \"ui/7001\", \"extension\": \"unity3d\", \"hash\": \"1\", \"crc\": 0, \"dependencies\": []}]}", null);
            Directory.CreateDirectory(root);
            File.WriteAllText(Path.Combine(root, manifest.GetDescription("ui/7001").UniqueFullName), "{\"assets/ui/7001.prefab\": {\"components\": [{\"UIAtlas\": {}}]}}");
            // The new resources read bundles from that folder through a file URL with a trailing
            // slash.
            BundleResources.Create("file:///" + root + "/", manifest, new WWWCompositeBundleLoaderBuilder(false));
            AtlasManager.GetInstance().RequestAtlas("7001");
            // The retry loads the atlas and raises RequestAtlasOkEvent with its id, so the earlier
            // failure was not remembered.
            Host.RunUntil(() => loaded.Contains("7001"));
        }
        finally
        {
            AtlasManager.GetInstance().RequestAtlasOkEvent -= handler;
            // Startup is called again after this test swapped in its own bundle resources.
            AlbenorResourceManager.GetInstance().Startup();
        }
    }

    /// <summary>
    /// Opens a one-button alert, waits until module 1000 shows its SingleBtnUI, steps five more
    /// frames and returns that UI.
    /// </summary>
    private static AAlbenorUIBase OpenDialog()
    {
        Host.Start();
        AlertHelper.openAlert("", "Body", "OK", null);
        AlbenorModuleManager manager = AlbenorModuleManager.GetInstance();
        Host.RunUntil(() => manager.IsOpen(1000, (int)AlertModuleUIs.SingleBtnUI));
        Host.Frames(5);
        return manager.GetModule(1000).GetOpennedUi((int)AlertModuleUIs.SingleBtnUI);
    }

    [Fact]
    public void TheScaleAnimatorPopsADialogAndReportsItsEnd()
    {
        AAlbenorUIBase dialog = OpenDialog();
        UIAnimatorBase animator = UIAnimatorFactory.CreateAnimator(UIAnimatorType.ScaleToOne);
        int completed = 0;
        animator.OnAnimComplete += () => completed++;
        animator.Play(dialog);
        List<float> scales = new List<float>();
        // The loop steps frames of 0.02, at most 50 of them, and stops at the step that completes
        // the animation.
        for (int i = 0; i < 50 && completed == 0; i++)
        {
            Host.Frames(1, 0.02f);
            scales.Add(dialog.transform.localScale.x);
        }
        Host.Frames(5);
        Assert.Equal(1, completed);
        // The scale starts between 0.8 and 1.1, overshoots to 1.1 and ends exactly at 1.
        Assert.InRange(scales[0], 0.8f, 1.1f);
        Assert.Equal(1.1f, scales.Max(), 3);
        Assert.Equal(1f, scales[scales.Count - 1]);
        // The animator leaves no UIAnimEventHandler on the dialog once it is done.
        Assert.Null(dialog.GetComponent<UIAnimEventHandler>());
        dialog.transform.Find("positive").gameObject.SendMessage("OnClick");
    }

    [Fact]
    public void AScreenHidesThePartsItsHideDataLists()
    {
        AAlbenorUIBase dialog = OpenDialog();
        GameObject title = dialog.transform.Find("title").gameObject;
        // The list holds a null entry, which HideUIPart passes over.
        dialog.gameObject.AddComponent<HideUIData>().hideDataList = new GameObject[] { title, null };
        dialog.HideUIPart();
        Assert.False(title.activeSelf);
        // Only the listed parts are hidden.
        Assert.True(dialog.transform.Find("content").gameObject.activeSelf);
        dialog.transform.Find("positive").gameObject.SendMessage("OnClick");
    }

    /// <summary>
    /// Builds a container with a grid and three Item children, and records each item's end by name
    /// and then "all" in events.
    /// </summary>
    private static ContainerAnimHelper Container(List<string> events, out Transform items)
    {
        GameObject go = Child(null, "container", typeof(SUIFactoryContainer), typeof(UIGrid));
        items = go.transform;
        for (int i = 0; i < 3; i++)
        {
            Child(go.transform, "item" + i, typeof(Item));
        }
        ContainerAnimHelper helper = new ContainerAnimHelper(go.GetComponent<SUIFactoryContainer>());
        helper.itemAnimCompleteEvt += item => events.Add(item.name);
        helper.OnAllAnimComplete += () => events.Add("all");
        return helper;
    }

    [Fact]
    public void TheContainerHelperShowsItsItemsOneByOne()
    {
        List<string> events = new List<string>();
        Transform items;
        ContainerAnimHelper helper = Container(events, out items);
        helper.Begin();
        Host.Frames(1);
        // One frame after Begin, only the first item is shown, still partway through its scale.
        Assert.True(items.GetChild(0).gameObject.activeSelf);
        Assert.False(items.GetChild(1).gameObject.activeSelf);
        Assert.InRange(items.GetChild(0).localScale.x, 0.9f, 1.2f);
        Host.RunUntil(() => events.Contains("all"));
        Assert.Equal(new string[] { "item0", "item1", "item2", "all" }, events.ToArray());
        for (int i = 0; i < 3; i++)
        {
            // Every item ends at full scale.
            Assert.Equal(Vector3.one, items.GetChild(i).localScale);
        }
    }

    [Fact]
    public void APausedContainerHelperWaitsForContinueAndAResetOneStops()
    {
        List<string> events = new List<string>();
        Transform items;
        ContainerAnimHelper helper = Container(events, out items);
        helper.Begin();
        helper.Pause();
        Host.Frames(20);
        // While paused, item0's end is still reported, but no further item runs.
        Assert.Equal(new string[] { "item0" }, events.ToArray());
        helper.Continue();
        // Continue and one frame start the next item, which Reset then cancels without any end
        // being reported.
        Host.Frames(1);
        helper.Reset();
        Host.Frames(20);
        Assert.Equal(new string[] { "item0" }, events.ToArray());
        // Begin after Reset starts over from the first item.
        helper.Begin();
        Host.RunUntil(() => events.Contains("all"));
        Assert.Equal(new string[] { "item0", "item0", "item1", "item2", "all" }, events.ToArray());
    }

    [Fact]
    public void TheNumberRollsEvenlyOverTheGivenTime()
    {
        UILabel label = Child(null, "number", typeof(UILabel)).GetComponent<UILabel>();
        NumericAnimHelper helper = new NumericAnimHelper();
        List<int> numbers = new List<int>();
        helper.numericChangeEvt += n => numbers.Add(n);
        // Rolls from 0 to 100 over 0.5 s; twelve steps of 0.05 s pass that time.
        helper.SetData(0, 100, 0.5f, label);
        helper.PlayAnim();
        Host.Frames(12, 0.05f);
        // The first value comes early and each later one is larger, ending exactly on 100, which
        // the label also shows.
        Assert.InRange(numbers[0], 1, 40);
        Assert.True(numbers.Count >= 4);
        for (int i = 1; i < numbers.Count; i++)
        {
            Assert.True(numbers[i] > numbers[i - 1]);
        }
        Assert.Equal(100, numbers[numbers.Count - 1]);
        Assert.Equal("100", label.text);
    }

    [Fact]
    public void TheWrapContentFillsItsRowsFromTheDataAndReportsTheBottom()
    {
        GameObject view = Child(null, "list", typeof(UIScrollView));
        UIScrollView scroll = view.GetComponent<UIScrollView>();
        // A vertical view clipped to 300 by 200.
        scroll.movement = UIScrollView.Movement.Vertical;
        scroll.panel.clipping = UIPanel.Clipping.SoftClip;
        scroll.panel.baseClipRegion = new Vector4(0f, 0f, 300f, 200f);
        GameObject grid = Child(view.transform, "grid", typeof(AlbenorUIWrapContent));
        for (int i = 0; i < 4; i++)
        {
            Child(grid.transform, "row" + i, typeof(UIWidget));
        }
        AlbenorUIWrapContent wrap = grid.GetComponent<AlbenorUIWrapContent>();
        // UIWidget does not implement IWrapUpdate, and the setter throws NullReferenceException
        // for it.
        Assert.Throws<NullReferenceException>(() => wrap.WrapItemType = typeof(UIWidget));
        wrap.WrapItemType = typeof(Row);
        List<string> data = new List<string>();
        for (int i = 0; i < 10; i++)
        {
            data.Add("entry" + i);
        }
        wrap.DataGetterFunc = () => data;
        int bottom = 0;
        wrap.OnDragToBottom = () => bottom++;
        Host.Frames(1);
        // After one frame, UpdateContent and Repostion fill the four rows from the first data
        // entries, so row 3 shows entry3.
        wrap.UpdateContent();
        wrap.Repostion();
        Assert.Equal("entry3", grid.transform.GetChild(3).GetComponent<Row>().shown);

        view.SendMessage("OnPress", true);
        view.SendMessage("OnDrag", new Vector2(0f, 100f));
        view.SendMessage("OnPress", false);
        // One drag of 100 does not reach the end of ten entries.
        Assert.Equal(0, bottom);
        view.SendMessage("OnPress", true);
        for (int i = 0; i < 8; i++)
        {
            view.SendMessage("OnDrag", new Vector2(0f, 100f));
        }
        view.SendMessage("OnPress", false);
        // Eight drags of 100 reach the bottom, which is reported once, and the rows have wrapped
        // far enough to show the last entry.
        Assert.Equal(1, bottom);
        List<object> shown = new List<object>();
        foreach (Row row in grid.GetComponentsInChildren<Row>())
        {
            shown.Add(row.shown);
        }
        Assert.Contains("entry9", shown);

        data.Clear();
        wrap.Repostion();
        // With no data, the grid is switched off.
        Assert.False(grid.activeSelf);
    }

    [Fact]
    public void APopupListShowsItsRowsOnAClickAndClosesOnARowClick()
    {
        GameObject go = Child(null, "popup");
        // Kept inactive until the popup's fields are assigned.
        go.SetActive(false);
        XBPopputList popup = go.AddComponent<XBPopputList>();
        popup.item = Child(go.transform, "item");
        Child(popup.item.transform, "label", typeof(UILabel));
        popup.backGround = Child(go.transform, "bg", typeof(UISprite)).GetComponent<UISprite>();
        go.SetActive(true);
        popup.Init();
        // Rows are named after their data, so the second row is later found as 2.
        popup.AddItem("a", 1);
        popup.AddItem("b", 2);
        string picked = null;
        popup.ItemClickCallBack = row => picked = popup.value + ":" + popup.data;

        // Clicking the shown item opens the rows with the background behind them.
        popup.item.SendMessage("OnClick");
        Host.Frames(1);
        Transform second = go.transform.Find("2");
        Assert.Equal("b", second.GetComponentInChildren<UILabel>().text);
        Assert.True(popup.backGround.gameObject.activeSelf);
        Assert.Equal(400, popup.backGround.height);

        // Clicking a row sets value and data, calls ItemClickCallBack, hides the background and
        // removes the rows.
        second.gameObject.SendMessage("OnClick");
        Host.Frames(1);
        Assert.Equal("b:2", picked);
        Assert.Equal("b", popup.value);
        Assert.Equal(2, popup.data);
        Assert.False(popup.backGround.gameObject.activeSelf);
        Assert.Null(go.transform.Find("2"));
    }

    [Fact]
    public void TheJoystickTurnsADragWithinItsRadiusIntoAxesAndTwoMovingFingersIntoZoom()
    {
        Screen.SetResolution(1920, 1080, true);
        try
        {
            // The stick goes on the joyStick layer of the Main displayer.
            GameObject stick = Child(AlbenorGUIManager.GetInstance().GetDisplayer("Main").GetLayer("joyStick").transform, "stick", typeof(BoxCollider), typeof(AlbenorJoystick));
            AlbenorJoystick joystick = stick.GetComponent<AlbenorJoystick>();
            joystick.stickRoot = stick;
            joystick.stickBase = Child(stick.transform, "base", typeof(UISprite)).GetComponent<UISprite>();
            joystick.joystick = Child(stick.transform, "knob", typeof(UISprite)).GetComponent<UISprite>();
            // The knob can move 100 UI units from the centre.
            joystick.radius = 100f;
            Host.Frames(1);
            // The press starts at the screen centre, 960 by 540.
            EngineHost.SetMouse(true, new Vector3(960f, 540f, 0f));
            stick.SendMessage("OnPress", true);
            // 75 pixels of a 1080-pixel screen are 50 units of the 720-unit UI.
            EngineHost.SetMouse(true, new Vector3(1035f, 540f, 0f));
            stick.SendMessage("OnDrag", new Vector2(75f, 0f));
            // 50 of the 100-unit radius gives a horizontal axis of 0.5, and the knob follows to x
            // 50.
            Assert.Equal(0.5f, joystick.mAxisH, 3);
            Assert.Equal(50f, joystick.joystick.transform.localPosition.x, 3);
            // 540 pixels down are 360 units, past the radius, so straight down stops the vertical
            // axis at -1 and leaves the horizontal at 0.
            EngineHost.SetMouse(true, new Vector3(960f, 0f, 0f));
            stick.SendMessage("OnDrag", new Vector2(-75f, -540f));
            Assert.Equal(0f, joystick.mAxisH, 3);
            Assert.Equal(-1f, joystick.mAxisV, 3);
            EngineHost.SetMouse(false, Vector3.zero);
            // Releasing centres the knob and zeroes the axes.
            stick.SendMessage("OnPress", false);
            Assert.Equal(0f, joystick.mAxisV);
            Assert.Equal(Vector3.zero, joystick.joystick.transform.localPosition);

            // Two fingers moving apart give a negative zoom, moving together a positive one, and
            // no touches give 0.
            EngineHost.SetTouches(Finger(100f, -5f), Finger(300f, 5f));
            Host.Frames(1);
            Assert.Equal(-2f, joystick.mZoom, 3);
            EngineHost.SetTouches(Finger(150f, 5f), Finger(250f, -5f));
            Host.Frames(1);
            Assert.Equal(2f, joystick.mZoom, 3);
            EngineHost.SetTouches();
            Host.Frames(1);
            Assert.Equal(0f, joystick.mZoom);

            // A button reports pressed, with the last drag delta as its touch.
            AlbenorJoystickButton button = Child(stick.transform, "jump", typeof(AlbenorJoystickButton)).GetComponent<AlbenorJoystickButton>();
            button.SendMessage("OnPress", true);
            button.SendMessage("OnDrag", new Vector2(3f, 4f));
            Assert.True(button.ButtonValue);
            Assert.Equal(new Vector2(3f, 4f), button.ButtonTouch);
        }
        finally
        {
            EngineHost.SetMouse(false, Vector3.zero);
            EngineHost.SetTouches();
            Screen.SetResolution(1280, 720, true);
        }
    }

    /// <summary>
    /// A moved touch at height 100 with a delta only along x.
    /// </summary>
    private static Touch Finger(float x, float dx)
    {
        Touch touch = new Touch();
        touch.position = new Vector2(x, 100f);
        touch.deltaPosition = new Vector2(dx, 0f);
        touch.phase = TouchPhase.Moved;
        return touch;
    }

    [Fact]
    public void TheResolutionQualityKeepsTheAspectAndMatchesTheShortSide()
    {
        try
        {
            // Quality 0 sets the short side to 480 and keeps the 1280 by 720 aspect: 480 × 1280 /
            // 720 is 853.3, kept as 853.
            ResolutionHelper.SetResolutionQuality(0);
            Assert.Equal(853, Screen.width);
            Assert.Equal(480, Screen.height);
            Assert.Equal(853f, ResolutionHelper.Width);
        }
        finally
        {
            Screen.SetResolution(1280, 720, true);
        }
    }

    [Fact]
    public void ABackgroundCoversAWideScreenAndAWidgetIsPinnedToACorner()
    {
        // A 2:1 screen, which is 1440 by 720 in UI units.
        Screen.SetResolution(2880, 1440, true);
        try
        {
            UISprite background = Child(null, "bg", typeof(UISprite), typeof(NGUIBgSpriteFixer)).GetComponent<UISprite>();
            NGUIRootAnchorHelper pin = Child(null, "pin", typeof(UIWidget), typeof(NGUIRootAnchorHelper)).GetComponent<NGUIRootAnchorHelper>();
            pin.type = NGUIRootAnchorHelper.AnchorType.BR;
            pin.offsetX = 10;
            pin.offsetY = 20;
            pin.GetComponent<UIWidget>().SetDimensions(100, 50);
            // Without a widget there is nothing to pin, so the helper turns itself off.
            NGUIRootAnchorHelper bare = Child(null, "bare", typeof(NGUIRootAnchorHelper)).GetComponent<NGUIRootAnchorHelper>();
            Host.Frames(1);
            Assert.False(bare.enabled);
            // The screen is 1440x720 UI units; the 1280x720 art grows to its width, plus 2.
            Assert.Equal(1442, background.width);
            // Scaling 1280 up to 1440 is a factor of 1.125, so the 720 height becomes 810, plus 2
            // makes 812.
            Assert.Equal(812, background.height);
            UIWidget widget = pin.GetComponent<UIWidget>();
            Assert.Equal(100, widget.width);
            Assert.Equal(50, widget.height);
            // Bottom right: x is the half width 720 less the offset 10 and half the widget's 100,
            // and y is -360 plus the offset 20 and half its 50.
            Assert.Equal(new Vector3(720f - 10f - 50f, -360f + 20f + 25f, 0f), widget.transform.localPosition);
        }
        finally
        {
            Screen.SetResolution(1280, 720, true);
        }
    }

    [Fact]
    public void TheProgressBarShowsItsPercentageAndIgnoresValuesOutOfRange()
    {
        DefaultProgressBar bar = Child(null, "loading", typeof(DefaultProgressBar)).GetComponent<DefaultProgressBar>();
        bar.Slider = Child(bar.transform, "slider", typeof(UISlider)).GetComponent<UISlider>();
        bar.LabelProgress = Child(bar.transform, "percent", typeof(UILabel)).GetComponent<UILabel>();
        IProgressBar progress = bar;
        progress.UpdateProgress(0.456f);
        // 1.5 is out of range and leaves 0.456 in place; the label rounds 45.6 percent to 46.
        progress.UpdateProgress(1.5f);
        Assert.Equal(0.456f, bar.Slider.value);
        Assert.Equal("46%", bar.LabelProgress.text);
        // Turning the progress off hides the slider's object.
        progress.ShowProgress = false;
        Assert.False(bar.Slider.gameObject.activeSelf);
    }

    [Fact]
    public void ColoursComeFromTheirTablesAndGreyingTintsAWidget()
    {
        // Named colour ids and plain numbers both map to bracketed hex strings for NGUI label
        // markup.
        Assert.Equal("[80ff95]", ColorUtils.GetColorStr(ColorUtils.ITEM_NAME_GREEN));
        Assert.Equal("[F6C436]", ColorUtils.GetColorStr(99));
        // GetColor with three byte values builds a colour equal to the table's SKILL_DAMAGE entry.
        Assert.Equal(ColorUtils.GetColor(0xff, 0xd1, 0x3a), ColorUtils.GetColor(ColorUtils.SKILL_DAMAGE));
        Assert.Equal(Color.white, ColorUtils.GetColor(ColorUtils.OUTLINE));
        UISprite sprite = Child(null, "grey", typeof(UISprite)).GetComponent<UISprite>();
        // Greying tints the sprite away from white, and turning it off restores white.
        ColorUtils.GraySprite(sprite, true);
        Assert.NotEqual(Color.white, sprite.color);
        ColorUtils.GraySprite(sprite, false);
        Assert.Equal(Color.white, sprite.color);
    }

    [Fact]
    public void ALaserStretchesToItsDistanceAndItsCutoffReachesOnlyItsOwnMaterial()
    {
        GameObject laser = Child(null, "laser", typeof(ParticleSystem), typeof(ParticleSystemRenderer), typeof(AdjustScaleElementObj));
        ParticleSystemRenderer renderer = laser.GetComponent<ParticleSystemRenderer>();
        renderer.lengthScale = -2f;
        AdjustScaleElementObj element = laser.GetComponent<AdjustScaleElementObj>();
        element.isPositivePos = false;
        // The sign of the length scale is kept: ResetScaleLength(5) turns -2 into -5, and with
        // isPositivePos false the object moves to z -5.
        element.ResetScaleLength(5f);
        Assert.Equal(-5f, renderer.lengthScale);
        Assert.Equal(new Vector3(0f, 0f, -5f), laser.transform.localPosition);

        renderer.sharedMaterial = new Material();
        laser.AddComponent<DiffuseAlphaDSAnimShaderHelper>().cutOff = 0.3f;
        Host.Frames(1);
        // Reading renderer.material gives Unity's per-renderer instance, so the cutoff written
        // there leaves the shared material at 0.
        Assert.Equal(0.3f, renderer.material.GetFloat("_Cutoff"));
        Assert.Equal(0f, renderer.sharedMaterial.GetFloat("_Cutoff"));
    }
}
