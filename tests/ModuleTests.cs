/*
 * Drives the module manager through a test module registered under ID: commands and screen opens
 * wait for the module's bundle, screens are placed in the Main displayer's layers, and closing the
 * last screen unloads the module. The module's Startup stores itself in the static
 * TestModule.last, and Screen reads it, so Screen only works once the manager has started a
 * module. Each test begins with Manager and moves frames on with Host.Frames or Host.RunUntil
 * between its calls and its asserts.
 */
using System.Collections.Generic;
using System.IO;
using Albenor.Commons.Bundles;
using UnityEngine;
using Xunit;

public class ModuleTests
{
    /// <summary>
    /// Listener events are expected as "9001/0" from this value, and LateModule takes the next id,
    /// 9002.
    /// </summary>
    private const int ID = 9001;

    /// <summary>
    /// A module on the dialog bundle, whose screens sit in the Main displayer.
    /// </summary>
    private class TestModule : AAlbenorModuleBase
    {
        /// <summary>
        /// Set by every Startup, so it holds the most recently started module, including a
        /// LateModule.
        /// </summary>
        public static TestModule last;
        public List<object> calls = new List<object>();

        public override int ModuleID
        {
            get { return ID; }
        }

        public override string ModuleName
        {
            get { return "Dialog"; }
        }

        public override void Startup(object param = null)
        {
            base.Startup(param);
            last = this;
        }

        public override void ProcessCustomCommand(int operation, object param)
        {
            // CallModule(ID, 7, "x") is recorded as "7:x".
            calls.Add(operation + ":" + param);
        }

        protected override void RegistUIs()
        {
            // Three indexes that all use TestScreen; the second test expects index 2 to open
            // nothing.
            RegistUI(new UIRegisttryData(0, "SingleBtnDialog", typeof(TestScreen)));
            RegistUI(new UIRegisttryData(1, "Loading", typeof(TestScreen)));
            RegistUI(new UIRegisttryData(2, "Missing", typeof(TestScreen)));
        }
    }

    /// <summary>
    /// Keeps TestModule's screens and recording but has its own id and name; only the
    /// bundle-failure test registers it.
    /// </summary>
    private class LateModule : TestModule
    {
        public override int ModuleID
        {
            get { return ID + 1; }
        }

        public override string ModuleName
        {
            get { return "Late"; }
        }
    }

    /// <summary>
    /// Records the parameter passed to OnStart, so a test can check that OpenUI's parameter reached
    /// the screen.
    /// </summary>
    private class TestScreen : AAlbenorUIBase
    {
        public object started;

        public override string DefaultLayer
        {
            get { return "main"; }
        }

        public override string Displayer
        {
            get { return "Main"; }
        }

        public override void OnStart(object param = null)
        {
            started = param;
        }

        public override void OnOpenBegin()
        {
        }
    }

    /// <summary>
    /// Records each foreground and background change as text, so a test can compare the order of
    /// events with one array.
    /// </summary>
    private class Listener : IUIEventListener
    {
        public List<string> events = new List<string>();

        public void OnUIEnterForground(int moduleId, int uiIndex)
        {
            events.Add("front " + moduleId + "/" + uiIndex);
        }

        public void OnUIEnterbackground(int moduleId, int uiIndex)
        {
            events.Add("back " + moduleId + "/" + uiIndex);
        }
    }

    /// <summary>
    /// Registers TestModule under ID with the factory after Host.Start, then returns the manager
    /// singleton that creates modules from that registration.
    /// </summary>
    private static AlbenorModuleManager Manager()
    {
        Host.Start();
        AlbenorModuleFactory.GetInstance().RegistModule(new ModuleRegistry(ID, typeof(TestModule)));
        return AlbenorModuleManager.GetInstance();
    }

    private static TestScreen Screen(int index)
    {
        // Casts to TestScreen because every registered index uses that type.
        return (TestScreen)TestModule.last.GetOpennedUi(index);
    }

    [Fact]
    public void CommandsWaitForTheBundleAndScreensOpenIntoTheirLayerUntilTheLastOneUnloadsTheModule()
    {
        AlbenorModuleManager manager = Manager();
        // Fresh resources, so that the bundle is not loaded yet.
        AlbenorResourceManager.GetInstance().Startup();
        Listener listener = new Listener();
        manager.AddUIEventListener(ID, listener);
        TestModule module = TestModule.last;
        List<string> moduleEvents = new List<string>();
        module.OnUIDidUIOpened += (m, ui) => moduleEvents.Add("opened " + ui.UIIndex);
        module.OnUIDidUIClosed += (m, index) => moduleEvents.Add("closed " + index);
        // With fresh resources, the open and the command are held back: the asserts below see
        // neither the screen nor the call.
        manager.OpenUI(ID, 0, "p");
        manager.CallModule(ID, 7, "x");
        Assert.False(manager.IsOpen(ID, 0));
        Assert.Empty(module.calls);

        // The held command is run once the bundle loads, so "7:x" is expected here along with the
        // screen's "p".
        Host.RunUntil(() => manager.IsOpen(ID, 0));
        Assert.Equal(new object[] { "7:x" }, module.calls);
        Assert.Equal("p", Screen(0).started);
        manager.OpenUI(ID, 1);
        Host.Frames(1);
        UI2DLayer main = AlbenorGUIManager.GetInstance().GetDisplayer("Main").GetLayer("main");
        // Both screens share the "main" layer: the first sits at the layer's depth and the second
        // 10 above it.
        Assert.Same(main.transform, Screen(0).transform.parent);
        Assert.Equal(2, main.GetLayerUICount());
        Assert.Equal(main.Depth, Screen(0).Depth);
        Assert.Equal(main.Depth + 10, Screen(1).Depth);

        TestScreen second = Screen(1);
        // Switching a screen that is open closes it: the test expects it deactivated and placed
        // under an object named "close", while the module stays loaded because screen 0 is still
        // open.
        manager.SwitchUI(ID, 1);
        Assert.False(manager.IsOpen(ID, 1));
        Assert.False(second.gameObject.activeSelf);
        Assert.Equal("close", second.transform.parent.name);
        Assert.Same(module, manager.GetModule(ID));

        TestScreen first = Screen(0);
        // Closing the last open screen unloads the module, so after one frame GetModule returns a
        // different instance.
        manager.CloseUI(ID, 0);
        Host.Frames(1);
        // Foreground events follow the opening order and background events the closing order, and
        // the module's own opened and closed events match them.
        Assert.Equal(new string[] { "front 9001/0", "front 9001/1", "back 9001/1", "back 9001/0" }, listener.events.ToArray());
        Assert.Equal(new string[] { "opened 0", "opened 1", "closed 1", "closed 0" }, moduleEvents.ToArray());
        // Unity's == reports destroyed objects as null, so this checks that both screens were
        // destroyed.
        Assert.True(first == null && second == null);
        Assert.NotSame(module, manager.GetModule(ID));
        manager.UnloadModule(ID);
    }

    [Fact]
    public void AScreenWhoseViewIsMissingOpensNothingAndTheModuleStillEndsAndStartsAgain()
    {
        AlbenorModuleManager manager = Manager();
        manager.OpenUI(ID, 0);
        Host.RunUntil(() => manager.IsOpen(ID, 0));
        TestModule module = TestModule.last;
        TestScreen first = Screen(0);

        // Opening index 2 returns null and leaves screen 0 as it was.
        Assert.Null(module.OpenUI(2));
        Assert.Same(first, Screen(0));
        Assert.False(manager.IsOpen(ID, 2));
        manager.UnloadModule(ID);
        Host.Frames(1);
        Assert.True(first == null);

        // The unloaded module is expected to start up and terminate again without failing.
        module.Startup();
        module.Terminate();
    }

    [Fact]
    public void AModuleWhoseBundleFailedToLoadLoadsItForItsNextCommand()
    {
        AlbenorModuleManager manager = Manager();
        // The manifest below has one bundle, "ui/late", whose file is not yet under root when the
        // first open runs.
        AlbenorModuleFactory.GetInstance().RegistModule(new ModuleRegistry(ID + 1, typeof(LateModule)));
        string root = Path.Combine(Host.PersistentDataPath, "late");
        BundleManifest manifest = BundleManifest.Parser("{\"bundles\": [{\"name\": \"ui/late\", \"extension\": \"unity3d\", \"hash\": \"1\", \"crc\": 0, \"dependencies\": []}]}", null);
        BundleResources.Create("file:///" + root + "/", manifest, new WWWCompositeBundleLoaderBuilder(false));
        try
        {
            // The file of bundle ui/late is missing at first, then it is there.
            int loads = 0;
            // A load completion counts even when the load fails, so loads reaches 1 while the file
            // is missing.
            manager.GetModule(ID + 1).moduleLoadCompleteEvt += id => loads++;
            manager.OpenUI(ID + 1, 0);
            Host.RunUntil(() => loads == 1);
            Directory.CreateDirectory(root);
            // Writes the bundle file under the name the manifest gives it, so the second OpenUI
            // finds it and the screen opens.
            File.WriteAllText(Path.Combine(root, manifest.GetDescription("ui/late").UniqueFullName), "{\"assets/ui/late/SingleBtnDialog.prefab\": {}}");
            manager.OpenUI(ID + 1, 0);
            Host.RunUntil(() => manager.IsOpen(ID + 1, 0));
        }
        finally
        {
            manager.UnloadModule(ID + 1);
            // Restarts the resource manager so the bundle setup made here does not carry into
            // later tests.
            AlbenorResourceManager.GetInstance().Startup();
        }
    }

    [Fact]
    public void TheGUIManagerHidesAndClosesWholeLayers()
    {
        AlbenorModuleManager manager = Manager();
        manager.OpenUI(ID, 0);
        manager.OpenUI(ID, 1);
        Host.RunUntil(() => manager.IsOpen(ID, 1));
        AlbenorGUIManager gui = AlbenorGUIManager.GetInstance();
        GameObject screen = Screen(0).gameObject;

        // Each hide call hides the screen, and the dialog one also deactivates the "joyStick"
        // layer of Main; each is undone before the next one is tried.
        gui.HideUIWhenDialog(true);
        Assert.False(screen.activeInHierarchy);
        Assert.False(gui.GetDisplayer("Main").GetLayer("joyStick").gameObject.activeSelf);
        gui.HideUIWhenDialog(false);
        gui.HideUIWhenEnterInstance(true);
        Assert.False(screen.activeInHierarchy);
        gui.HideUIWhenEnterInstance(false);
        // A script hides the screens and the Dialog displayer, and OnScriptEnd shows the screen
        // again.
        gui.OnScriptBegin();
        Assert.False(screen.activeInHierarchy);
        Assert.False(gui.GetDisplayer("Dialog").gameObject.activeSelf);
        gui.OnScriptEnd();
        Assert.True(screen.activeInHierarchy);

        // Passing this module's id leaves both of its screens open, while entering an instance
        // closes them.
        gui.CloseUIWhenBackToMainMenu(ID);
        Assert.True(manager.IsOpen(ID, 0) && manager.IsOpen(ID, 1));
        gui.CloseUIWhenEnterInstance();
        Assert.False(manager.IsOpen(ID, 0) || manager.IsOpen(ID, 1));
    }

    [Fact]
    public void AMoveAnimatorMovesTheScreenAndReportsItsEnd()
    {
        AlbenorModuleManager manager = Manager();
        manager.OpenUI(ID, 0);
        Host.RunUntil(() => manager.IsOpen(ID, 0));
        TestScreen screen = Screen(0);
        MoveUIAnimator move = new MoveUIAnimator();
        // Moves from y = -100 to zero over 0.3 seconds: after one frame y must be strictly between
        // the two, and after three more the end is reached and reported once.
        move.Setup(screen.gameObject, new Vector3(0, -100, 0), Vector3.zero, 0.3f);
        int ended = 0;
        move.OnAnimComplete += () => ended++;
        move.Play(screen);
        Host.Frames(1);
        Assert.InRange(screen.transform.localPosition.y, -99f, -1f);
        Host.Frames(3);
        Assert.Equal(Vector3.zero, screen.transform.localPosition);
        Assert.Equal(1, ended);
        manager.CloseUI(ID, 0);
    }

    [Fact]
    public void AnUnregisteredModuleOpensNothing()
    {
        AlbenorModuleManager manager = Manager();
        // An id with no registration must neither throw nor create a module or screen.
        manager.OpenUI(9999, 0);
        manager.CallModule(9999, 1, null);
        Assert.Null(manager.GetModule(9999));
        Assert.False(manager.IsOpen(9999, 0));
    }
}
