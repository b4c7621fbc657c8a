/*
 * Tests for assembling UI widgets from a view's DynamicUIData. Each control entry names a widget
 * type, a target GameObject and owner method names. AutoAssembleUI turns that list into typed
 * widgets whose events call those methods on the owner. Owner records every assembled widget and
 * every handler call as a string, so the tests can check order. After Release, controls no longer
 * reach the owner and wrap-content rows are destroyed, which the tests observe after letting one
 * frame pass.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class WidgetTests
{
    /// <summary>
    /// OnPostWidgetAssemble collects widgets in assembly order. The private handlers, named by
    /// string in the control data, append a tag to calls so the exact sequence can be asserted.
    /// </summary>
    private class Owner : WidgetsOwner
    {
        public List<WidgetBase> widgets = new List<WidgetBase>();
        public List<string> calls = new List<string>();

        public override void OnPostWidgetAssemble(WidgetBase widget)
        {
            widgets.Add(widget);
        }

        void OnPress()
        {
            calls.Add("press");
        }

        void OnToggle(bool value)
        {
            // value is the toggle's new state; the first click in the test records "toggle True".
            calls.Add("toggle " + value);
        }

        void OnEdit()
        {
            calls.Add("edit");
        }

        void OnCommit()
        {
            calls.Add("commit");
        }

        void OnPick()
        {
            calls.Add("pick");
        }

        void OnBar()
        {
            calls.Add("bar");
        }

        void OnDragged()
        {
            calls.Add("dragged");
        }
    }

    /// <summary>
    /// Creates a child of view, optionally adds the given component, and appends a control entry of
    /// the given type pointing at it. Entries are appended in call order, so the tests address each
    /// one by that index through data.widgetList right after the call.
    /// </summary>
    private static GameObject Child(GameObject view, DynamicUIData data, AlbenorUIWidgetType type, string name, Type component)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = view.transform;
        if (component != null)
        {
            go.AddComponent(component);
        }
        DynamicUIControlData control = new DynamicUIControlData();
        control.type = type;
        control.widget = go;
        data.widgetList.Add(control);
        return go;
    }

    [Fact]
    public void ViewDataBuildsEachWidgetWhoseControlsCallTheOwnerUntilReleased()
    {
        Host.Start();
        GameObject view = new GameObject("view");
        DynamicUIData data = view.AddComponent<DynamicUIData>();
        data.widgetList = new List<DynamicUIControlData>();
        GameObject button = Child(view, data, AlbenorUIWidgetType.Button, "button", typeof(UIButton));
        data.widgetList[0].OnBtnClick = "OnPress";
        UIToggle toggle = Child(view, data, AlbenorUIWidgetType.Toggle, "toggle", typeof(UIToggle)).GetComponent<UIToggle>();
        data.widgetList[1].OnValueChange = "OnToggle";
        UIInput input = Child(view, data, AlbenorUIWidgetType.TextInput, "input", typeof(UIInput)).GetComponent<UIInput>();
        data.widgetList[2].OnValueChange = "OnEdit";
        data.widgetList[2].OnInputCommit = "OnCommit";
        UIPopupList popup = Child(view, data, AlbenorUIWidgetType.PopupList, "popup", typeof(UIPopupList)).GetComponent<UIPopupList>();
        data.widgetList[3].OnValueChange = "OnPick";
        UISlider bar = Child(view, data, AlbenorUIWidgetType.ProgressBar, "bar", typeof(UISlider)).GetComponent<UISlider>();
        data.widgetList[4].OnValueChange = "OnBar";
        data.widgetList[4].OnPbDrageComplete = "OnDragged";
        UILabel label = Child(view, data, AlbenorUIWidgetType.Lable, "label", typeof(UILabel)).GetComponent<UILabel>();
        UISprite sprite = Child(view, data, AlbenorUIWidgetType.Sprite, "sprite", typeof(UISprite)).GetComponent<UISprite>();
        UISprite filled = Child(view, data, AlbenorUIWidgetType.FilledSprite, "filled", typeof(UISprite)).GetComponent<UISprite>();
        // The filled-sprite entry gets a sprite of Filled type, the kind whose fillAmount the
        // widget's Amount later sets.
        filled.type = UIBasicSprite.Type.Filled;
        Child(view, data, AlbenorUIWidgetType.Container, "items", typeof(SUIItemContainer));
        GameObject wrap = Child(view, data, AlbenorUIWidgetType.WrapContent, "rows", typeof(SUIWrapContainer));
        // One row under the wrap container, so the later child count of zero shows that Release
        // destroyed it.
        new GameObject("row").transform.parent = wrap.transform;
        Child(view, data, AlbenorUIWidgetType.GameObject, "plain", null);

        Owner owner = view.AddComponent<Owner>();
        owner.AutoAssembleUI(false);
        // One widget per control entry, in list order, so index i of owner.widgets matches
        // widgetList[i]. The plain entry without a component still gets a GameObjectWidget.
        Assert.Equal(new Type[] { typeof(SUIButtonWidget), typeof(SUIToggleWidget), typeof(SUIInputWidget), typeof(SUIPopupListWidget),
            typeof(SUIProgressBarWidget), typeof(SUILableWidget), typeof(SUISpriteWidget), typeof(SUIFilledSpriteWidget),
            typeof(SUIContainerWidget), typeof(SUIWrapContainerWidget), typeof(GameObjectWidget) }, owner.widgets.ConvertAll(w => w.GetType()).ToArray());
        // The wrap widget keeps the GameObject from its control entry as widgetGo.
        Assert.Same(wrap, owner.widgets[9].widgetGo);

        // SendMessage imitates the input events the controls react to; each must reach the owner
        // through the method name in its entry.
        button.SendMessage("OnClick");
        toggle.SendMessage("OnClick");
        // Setting the value records "edit", and Submit then records "commit".
        input.value = "text";
        input.Submit();
        popup.value = "b";
        // Dragged through two values, the bar reports each and the end of the drag once.
        bar.value = 0.5f;
        bar.value = 0.75f;
        bar.SendMessage("OnPress", false);
        ((LableWidget)owner.widgets[5]).Text = "shown";
        ((SpriteWidget)owner.widgets[6]).SpriteName = "icon";
        ((FilledSpriteWidget)owner.widgets[7]).Amount = 0.25f;
        // Eight calls in event order. The label, sprite and filled sprite have no handlers and
        // only show their widget setters writing through to the components.
        Assert.Equal(new string[] { "press", "toggle True", "edit", "commit", "pick", "bar", "bar", "dragged" }, owner.calls.ToArray());
        Assert.Equal("shown", label.text);
        Assert.Equal("icon", sprite.spriteName);
        Assert.Equal(0.25f, filled.fillAmount);

        // Release is reached through an NGUIWidgetsContainer found on the owner's GameObject; the
        // test never adds that component itself.
        owner.GetComponent<NGUIWidgetsContainer>().Release();
        // The same inputs after Release must reach no handler, which the unchanged count of eight
        // confirms.
        button.SendMessage("OnClick");
        toggle.SendMessage("OnClick");
        input.Submit();
        popup.value = "c";
        bar.value = 1f;
        bar.SendMessage("OnPress", false);
        // Unity's Destroy takes effect at the end of the frame, so one frame passes before
        // checking that the rows and the SUIWrapContainer are gone.
        Host.Frames(1);
        Assert.Equal(8, owner.calls.Count);
        Assert.Equal(0, wrap.transform.childCount);
        Assert.Null(wrap.GetComponent<SUIWrapContainer>());
        UnityEngine.Object.Destroy(view);
    }

    [Fact]
    public void ReleasingAWrappedListDestroysEveryRow()
    {
        Host.Start();
        GameObject view = new GameObject("list");
        DynamicUIData data = view.AddComponent<DynamicUIData>();
        data.widgetList = new List<DynamicUIControlData>();
        // Four rows this time, to check that release removes all of them rather than just one.
        GameObject wrap = Child(view, data, AlbenorUIWidgetType.WrapContent, "rows", typeof(SUIWrapContainer));
        for (int i = 0; i < 4; i++)
        {
            new GameObject("row" + i).transform.parent = wrap.transform;
        }
        Owner owner = view.AddComponent<Owner>();
        owner.AutoAssembleUI(false);

        // Releasing the single wrap widget directly, rather than the whole container, is expected
        // to clear the rows.
        owner.widgets[0].Release();
        // Again one frame for the deferred destroys before counting children.
        Host.Frames(1);
        Assert.Equal(0, wrap.transform.childCount);
        UnityEngine.Object.Destroy(view);
    }
}
