using System;
using System.Collections.Generic;
using Xunit;

/// <summary>
/// The screen LuaPanel and the module 1100 run the Lua scripts of the bundles ui/luatest and lua/1100.
/// </summary>
public class LuaTests
{
    private const int ID = 9101;

    /// <summary>
    /// A C# module with one Lua screen; the screen's script reports each step as a custom command.
    /// </summary>
    private class ScreenModule : AAlbenorModuleBase
    {
        public static ScreenModule last;
        public List<string> calls = new List<string>();

        public override int ModuleID
        {
            get { return ID; }
        }

        public override string ModuleName
        {
            get { return "LuaTest"; }
        }

        public override void Startup(object param = null)
        {
            base.Startup(param);
            last = this;
        }

        public override void ProcessCustomCommand(int operation, object param)
        {
            calls.Add(operation + ":" + param);
        }

        protected override void RegistUIs()
        {
            RegistUI(new UIRegisttryData(0, "LuaPanel", null, isLua: true));
        }
    }

    [Fact]
    public void ALuaScreenTakesItsLayerStepsAndClicksFromItsScript()
    {
        Host.Start();
        AlbenorModuleFactory.GetInstance().RegistModule(new ModuleRegistry(ID, typeof(ScreenModule)));
        AlbenorModuleManager manager = AlbenorModuleManager.GetInstance();
        manager.OpenUI(ID, 0, "p");
        Host.RunUntil(() => manager.IsOpen(ID, 0));
        AlbenorLuaGUI screen = (AlbenorLuaGUI)ScreenModule.last.GetOpennedUi(0);
        Assert.Same(AlbenorGUIManager.GetInstance().GetDisplayer("Main").GetLayer("main").transform, screen.transform.parent);

        screen.transform.Find("ok").gameObject.SendMessage("OnClick");
        manager.CloseUI(ID, 0);
        Host.Frames(1);
        Assert.Equal(new string[] { "1:p", "2:", "4:", "3:" }, ScreenModule.last.calls.ToArray());
        Assert.False(manager.IsOpen(ID, 0));
    }

    [Fact]
    public void ALuaModuleLoadsItsScriptOpensItsScreenAndTerminates()
    {
        Host.Start();
        AlbenorModuleFactory.GetInstance().RegistModule(new ModuleRegistry(1100));
        AlbenorModuleManager manager = AlbenorModuleManager.GetInstance();
        // Asked again while its script loads, the module is still loaded once.
        Assert.Null(manager.GetModule(1100));
        Assert.Null(manager.GetModule(1100));
        Host.RunUntil(() => manager.IsOpen(1100, 0));
        Host.Frames(1);
        Assert.Equal(1, AlbenorGUIManager.GetInstance().GetDisplayer("Main").GetLayer("main").GetLayerUICount());
        AAlbenorModuleBase module = manager.GetModule(1100);
        Assert.IsType<AlbenorLuaModule>(module);
        AlbenorLuaGUI screen = (AlbenorLuaGUI)module.GetOpennedUi(0);

        manager.CallModule(1100, 4);
        Host.Frames(1);
        Assert.False(manager.IsOpen(1100, 0));
        Assert.True(screen == null);
    }

    [Fact]
    public void ALuaModuleRunsTheCallsMadeWhileItsScriptLoads()
    {
        Host.Start();
        // A loaded script asset is cached only weakly: collected here and at the end, it loads anew
        // for this test and the one above, whichever runs first.
        GC.Collect();
        GC.WaitForPendingFinalizers();
        AlbenorModuleFactory.GetInstance().RegistModule(new ModuleRegistry(1100));
        AlbenorModuleManager manager = AlbenorModuleManager.GetInstance();
        int opens = 0;
        AlbenorModuleManager.OpenUIDele count = delegate { opens++; };
        manager.OpenUIEvent += count;
        // Its start opens the screen; the calls then open it again and close it.
        manager.OpenUI(1100, 0, "p");
        manager.CallModule(1100, 4);
        Host.RunUntil(() => opens == 3 || manager.IsOpen(1100, 0));
        Host.Frames(1);
        manager.OpenUIEvent -= count;
        Assert.Equal(3, opens);
        Assert.False(manager.IsOpen(1100, 0));
        GC.Collect();
        GC.WaitForPendingFinalizers();
    }
}
