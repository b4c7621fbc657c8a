using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class UIHelperTests
{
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

    private class Item : ASUIItemBase
    {
    }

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
        UIIcon icon = sprite.GetComponent<UIIcon>();
        int completed = 0;
        icon.OnIconSetComplete += () => completed++;
        icon.UseLoading(true);
        icon.loadingAtlas = new GameObject("loading").AddComponent<UIAtlas>();
        Host.Frames(3);
        Assert.NotNull(sprite.transform.Find("alert_loading_mark").GetComponent<TweenRotation>());

        icon.IconID = 10000005;
        Host.RunUntil(() => completed == 1);
        Assert.Equal("1000", sprite.atlas.name);
        Assert.Equal("5", sprite.spriteName);
        Host.Frames(1);
        Assert.Null(sprite.transform.Find("alert_loading_mark"));

        // The atlas is cached, so a second icon on it is set at once.
        UIIcon other = Child(null, "skill", typeof(UIIcon)).GetComponent<UIIcon>();
        other.mCDSprite = Child(other.transform, "cd", typeof(UISprite)).GetComponent<UISprite>();
        Skill skill = new Skill();
        other.Content = skill;
        Assert.Same(sprite.atlas, other.UISprite.atlas);
        Assert.Equal("7", other.UISprite.spriteName);
        skill.progress = 0.25f;
        Host.Frames(1);
        Assert.Equal(0.25f, other.mCDSprite.fillAmount);

        icon.IconID = 0;
        Assert.Null(sprite.atlas);
        Assert.Equal("", sprite.spriteName);
    }

    [Fact]
    public void TheScaleAnimatorPopsADialogAndReportsItsEnd()
    {
        Host.Start();
        AlertHelper.openAlert("", "Body", "OK", null);
        AlbenorModuleManager manager = AlbenorModuleManager.GetInstance();
        Host.RunUntil(() => manager.IsOpen(1000, (int)AlertModuleUIs.SingleBtnUI));
        AAlbenorUIBase dialog = manager.GetModule(1000).GetOpennedUi((int)AlertModuleUIs.SingleBtnUI);
        Host.Frames(5);
        UIAnimatorBase animator = UIAnimatorFactory.CreateAnimator(UIAnimatorType.ScaleToOne);
        int completed = 0;
        animator.OnAnimComplete += () => completed++;
        animator.Play(dialog);
        List<float> scales = new List<float>();
        for (int i = 0; i < 50 && completed == 0; i++)
        {
            Host.Frames(1, 0.02f);
            scales.Add(dialog.transform.localScale.x);
        }
        Host.Frames(5);
        Assert.Equal(1, completed);
        Assert.InRange(scales[0], 0.8f, 1.1f);
        Assert.Equal(1.1f, scales.Max(), 3);
        Assert.Equal(1f, scales[scales.Count - 1]);
        Assert.Null(dialog.GetComponent<UIAnimEventHandler>());
        dialog.transform.Find("positive").gameObject.SendMessage("OnClick");
    }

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
        Assert.True(items.GetChild(0).gameObject.activeSelf);
        Assert.False(items.GetChild(1).gameObject.activeSelf);
        Assert.InRange(items.GetChild(0).localScale.x, 0.9f, 1.2f);
        Host.RunUntil(() => events.Contains("all"));
        Assert.Equal(new string[] { "item0", "item1", "item2", "all" }, events.ToArray());
        for (int i = 0; i < 3; i++)
        {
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
        Assert.Equal(new string[] { "item0" }, events.ToArray());
        helper.Continue();
        Host.Frames(1);
        helper.Reset();
        Host.Frames(20);
        Assert.Equal(new string[] { "item0" }, events.ToArray());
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
        helper.SetData(0, 100, 0.5f, label);
        helper.PlayAnim();
        Host.Frames(12, 0.05f);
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
        scroll.movement = UIScrollView.Movement.Vertical;
        scroll.panel.clipping = UIPanel.Clipping.SoftClip;
        scroll.panel.baseClipRegion = new Vector4(0f, 0f, 300f, 200f);
        GameObject grid = Child(view.transform, "grid", typeof(AlbenorUIWrapContent));
        for (int i = 0; i < 4; i++)
        {
            Child(grid.transform, "row" + i, typeof(UIWidget));
        }
        AlbenorUIWrapContent wrap = grid.GetComponent<AlbenorUIWrapContent>();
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
        wrap.UpdateContent();
        wrap.Repostion();
        Assert.Equal("entry3", grid.transform.GetChild(3).GetComponent<Row>().shown);

        view.SendMessage("OnPress", true);
        view.SendMessage("OnDrag", new Vector2(0f, 100f));
        view.SendMessage("OnPress", false);
        Assert.Equal(0, bottom);
        view.SendMessage("OnPress", true);
        for (int i = 0; i < 8; i++)
        {
            view.SendMessage("OnDrag", new Vector2(0f, 100f));
        }
        view.SendMessage("OnPress", false);
        Assert.Equal(1, bottom);
        List<object> shown = new List<object>();
        foreach (Row row in grid.GetComponentsInChildren<Row>())
        {
            shown.Add(row.shown);
        }
        Assert.Contains("entry9", shown);

        data.Clear();
        wrap.Repostion();
        Assert.False(grid.activeSelf);
    }

    [Fact]
    public void APopupListShowsItsRowsOnAClickAndClosesOnARowClick()
    {
        GameObject go = Child(null, "popup");
        go.SetActive(false);
        XBPopputList popup = go.AddComponent<XBPopputList>();
        popup.item = Child(go.transform, "item");
        Child(popup.item.transform, "label", typeof(UILabel));
        popup.backGround = Child(go.transform, "bg", typeof(UISprite)).GetComponent<UISprite>();
        go.SetActive(true);
        popup.Init();
        popup.AddItem("a", 1);
        popup.AddItem("b", 2);
        string picked = null;
        popup.ItemClickCallBack = row => picked = popup.value + ":" + popup.data;

        popup.item.SendMessage("OnClick");
        Host.Frames(1);
        Transform second = go.transform.Find("2");
        Assert.Equal("b", second.GetComponentInChildren<UILabel>().text);
        Assert.True(popup.backGround.gameObject.activeSelf);
        Assert.Equal(400, popup.backGround.height);

        second.gameObject.SendMessage("OnClick");
        Host.Frames(1);
        Assert.Equal("b:2", picked);
        Assert.False(popup.backGround.gameObject.activeSelf);
        Assert.Null(go.transform.Find("2"));
    }
}
