/*
 * Drives the alert dialogs of module 1000 through AlertHelper and AlertManager, reading labels by
 * child path and clicking by sending OnClick. It covers one-, two- and three-button alerts, the
 * mask's cancel rule, a countdown on the positive button, alerts with no button, toasts, queued
 * text alerts and the loading dialog's timed close. Callbacks from Callback append name:data to
 * mCalls, so the order and data of calls can be asserted.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class DialogTests
{
    /// <summary>
    /// The module id holding every alert UI; AlertModuleUIs values pick a dialog within it.
    /// </summary>
    private const int Dialogs = 1000;

    private readonly List<string> mCalls = new List<string>();

    /// <summary>
    /// xUnit creates the class once per test, so this runs before each test and mCalls starts
    /// empty.
    /// </summary>
    public DialogTests()
    {
        Host.Start();
    }

    private AlertDelegate Callback(string name)
    {
        return delegate (object data) { mCalls.Add(name + ":" + data); };
    }

    private static AlbenorModuleManager Manager()
    {
        Host.Start();
        return AlbenorModuleManager.GetInstance();
    }

    /// <summary>
    /// The dialog of that index once open and done with its opening animation.
    /// </summary>
    private static Transform Open(AlertModuleUIs ui)
    {
        Host.RunUntil(() => Manager().IsOpen(Dialogs, (int)ui));
        Host.Frames(3);
        return Manager().GetModule(Dialogs).GetOpennedUi((int)ui).transform;
    }

    private static string Text(Transform dialog, string path)
    {
        return dialog.Find(path).GetComponent<UILabel>().text;
    }

    private static void Click(Transform dialog, string path)
    {
        dialog.Find(path).gameObject.SendMessage("OnClick");
    }

    [Fact]
    public void OneAndTwoButtonAlertsShowTheirTextsAndCloseOnTheClickedButton()
    {
        AlertHelper.openAlert("Title", "Body", "OK", Callback("ok"));
        Transform single = Open(AlertModuleUIs.SingleBtnUI);
        Assert.Equal("Title", Text(single, "title"));
        Assert.Equal("Body", Text(single, "content"));
        Assert.Equal("OK", Text(single, "positive/positive_text"));
        // Full scale shows the opening animation has finished.
        Assert.Equal(Vector3.one, single.localScale);
        Click(single, "positive");
        Assert.False(Manager().IsOpen(Dialogs, (int)AlertModuleUIs.SingleBtnUI));

        AlertHelper.openAlert("", "Sure?", "Yes", Callback("yes"), "No", Callback("no"));
        Transform two = Open(AlertModuleUIs.TwoBtnUI);
        Assert.Equal("", Text(two, "title"));
        Assert.Equal("No", Text(two, "negtive/negtive_text"));
        // The two-button layout hides its consumItem row when the alert gives no item.
        Assert.False(two.Find("consumItem").gameObject.activeSelf);
        Click(two, "negtive");
        Assert.False(Manager().IsOpen(Dialogs, (int)AlertModuleUIs.TwoBtnUI));
        // Only the clicked buttons' callbacks ran; openAlert passes no data, so nothing follows
        // the colon.
        Assert.Equal(new string[] { "ok:", "no:" }, mCalls.ToArray());
    }

    [Fact]
    public void TheMaskClosesOnlyWhenCancelable()
    {
        AlertHelper.InitAlert("d");
        AlertHelper.SetAlertButtonPositive("OK", null);
        // With cancelable false, a mask click still runs the mask callback, giving mask:d, but
        // leaves the dialog open.
        AlertHelper.SetAlertMask(false, Callback("mask"));
        AlertHelper.ShowAlert();
        Transform single = Open(AlertModuleUIs.SingleBtnUI);
        Click(single, "mask");
        Assert.True(Manager().IsOpen(Dialogs, (int)AlertModuleUIs.SingleBtnUI));
        Click(single, "positive");

        AlertHelper.InitAlert("e");
        AlertHelper.SetAlertButtonPositive("OK", null);
        AlertHelper.SetAlertButtonNegative("No", null);
        AlertHelper.SetAlertMask(true, Callback("mask"));
        AlertHelper.ShowAlert();
        Click(Open(AlertModuleUIs.TwoBtnUI), "mask");
        Assert.False(Manager().IsOpen(Dialogs, (int)AlertModuleUIs.TwoBtnUI));
        Assert.Equal(new string[] { "mask:d", "mask:e" }, mCalls.ToArray());
    }

    [Fact]
    public void AThreeButtonAlertRunsTheClickedButtonsCallbackWithItsDataAndStaysOpen()
    {
        AlertHelper.InitAlert(7);
        AlertHelper.SetAlertTitle("Three");
        AlertHelper.SetAlertButtonPositive("A", null);
        AlertHelper.SetAlertButtonNeutrual("B", Callback("b"));
        AlertHelper.SetAlertButtonNegative("C", Callback("c"));
        AlertHelper.ShowAlert();
        Transform three = Open(AlertModuleUIs.ThreeBtnUI);
        Assert.Equal("B", Text(three, "neutrual/neutrual_text"));
        Click(three, "neutrual");
        Click(three, "negtive");
        // The button given no callback runs none.
        three.GetComponent<ThreeBtnDialogUI>().OnPositiveClick();
        Assert.Equal(new string[] { "b:7", "c:7" }, mCalls.ToArray());
        // Clicks leave the three-button dialog open, so it is closed through CloseUI.
        Assert.True(Manager().IsOpen(Dialogs, (int)AlertModuleUIs.ThreeBtnUI));
        Manager().CloseUI(Dialogs, (int)AlertModuleUIs.ThreeBtnUI);
        Assert.False(Manager().IsOpen(Dialogs, (int)AlertModuleUIs.ThreeBtnUI));
    }

    [Fact]
    public void ACountdownShowsTheTimeLeftOnTheButtonAndConfirmsAtZero()
    {
        AlertHelper.InitAlert("t");
        AlertHelper.SetAlertButtonPositive("OK", Callback("ok"), 2f);
        AlertHelper.SetAlertButtonNegative("No", Callback("no"));
        AlertHelper.ShowAlert();
        Transform two = Open(AlertModuleUIs.TwoBtnUI);
        // The positive text shows the whole seconds left in brackets, starting from the 2 given to
        // SetAlertButtonPositive.
        Assert.Equal("OK(2)", Text(two, "confirmBtnObj/positive/positive_text"));
        Host.Frames(8);
        Assert.Equal("OK(1)", Text(two, "confirmBtnObj/positive/positive_text"));
        // At 1 no callback has run yet; at zero the positive callback runs and the dialog closes
        // by itself.
        Assert.Empty(mCalls);
        Host.RunUntil(() => !Manager().IsOpen(Dialogs, (int)AlertModuleUIs.TwoBtnUI));
        Assert.Equal(new string[] { "ok:t" }, mCalls.ToArray());
    }

    [Fact]
    public void AnAlertWithoutButtonsOpensNothing()
    {
        AlertHelper.InitAlert(null);
        AlertHelper.SetAlertContent("nothing");
        AlertHelper.ShowAlert();
        // An AlertData left at its defaults opens no dialog either.
        AlertManager.GetInstance().ShowAlert(new AlertData());
        Host.Frames(10);
        for (int i = 1; i <= 3; i++)
        {
            Assert.False(Manager().IsOpen(Dialogs, i));
        }
    }

    /// <summary>
    /// Collects every UILabel under the toast object made from the Toast prefab.
    /// </summary>
    private static List<UILabel> Toasts()
    {
        List<UILabel> shown = new List<UILabel>();
        GameObject toast = GameObject.Find("Toast(Clone)");
        foreach (UILabel label in toast.GetComponentsInChildren<UILabel>())
        {
            shown.Add(label);
        }
        return shown;
    }

    [Fact]
    public void ToastsFloatUpAndFadeAndANewOneJoinsTheOpenToast()
    {
        AlertHelper.Text("hello");
        Host.RunUntil(() => Manager().IsOpen(Dialogs, (int)AlertModuleUIs.ToastTextUI) && Toasts().Exists(l => l.text == "hello"));
        UILabel hello = Toasts().Find(l => l.text == "hello");
        // A toast label starts at y = -240; five frames later it has risen into -200 to -1 and its
        // alpha is partly faded.
        Assert.Equal(-240f, hello.transform.localPosition.y, 0);
        Host.Frames(5);
        Assert.InRange(hello.transform.localPosition.y, -200f, -1f);
        Assert.InRange(hello.alpha, 0.01f, 0.99f);

        Transform toast = GameObject.Find("Toast(Clone)").transform;
        AlertHelper.Text("again");
        Host.RunUntil(() => Toasts().Exists(l => l.text == "again"));
        // A second toast joins the open toast object instead of making another.
        Assert.Same(toast, GameObject.Find("Toast(Clone)").transform);
    }

    [Fact]
    public void QueuedTextAlertsShowOneAtATime()
    {
        AlertManager alerts = AlertManager.GetInstance();
        Host.Frames(30);
        AlertData first = new AlertData();
        first.alertType = AlertType.Text;
        first.content = "first";
        AlertData second = new AlertData();
        second.alertType = AlertType.Text;
        second.content = "second";
        alerts.ShowAlert(first);
        alerts.ShowAlert(second);
        Host.RunUntil(() => Manager().IsOpen(Dialogs, (int)AlertModuleUIs.ToastTextUI) && Toasts().Exists(l => l.text == "first"));
        float shown = Time.time;
        Host.RunUntil(() => Toasts().Exists(l => l.text == "second"));
        // The second text shows no sooner than 1.5 seconds after the first.
        Assert.True(Time.time - shown >= 1.5f);
    }

    [Fact]
    public void TheLoadingDialogClosesItselfAfterItsTime()
    {
        // Closed before its time, the dialog takes no old deadline into its next opening.
        AlertHelper.LoadingShow(1f);
        Open(AlertModuleUIs.LoadingUI);
        AlertHelper.LoadingClose();
        Host.Frames(15);
        AlertHelper.LoadingShow(0.5f);
        Host.RunUntil(() => Manager().IsOpen(Dialogs, (int)AlertModuleUIs.LoadingUI));
        float open = Time.time;
        Host.RunUntil(() => !Manager().IsOpen(Dialogs, (int)AlertModuleUIs.LoadingUI));
        // The 0.3 to 0.8 second window around the 0.5 given allows for frame steps, and would fail
        // if the earlier 1-second deadline carried over.
        Assert.InRange(Time.time - open, 0.3f, 0.8f);
        AlertHelper.LoadingClose();
    }
}
