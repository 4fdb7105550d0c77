/*
 * Exercises PanelManager, its bundle and asset loading helpers and TimerManager, each in a fresh
 * TestGame with a Lua script that prints every panel_create.CallPanelFinish outcome. PushPanel,
 * ReplacePanel and the stack calls are judged by GetUI lookups, the active flags of panel objects
 * and the roots they are parented under. Loads finish later, so tests poll with RunUntil for a
 * finish line or a callback's result. The timer test measures Time.time around RunUntil and
 * RunSeconds.
 */
using System.Collections.Generic;
using LuaFramework;
using UnityEngine;
using UnityStandIn;
using Xunit;
using static TestGame;

public class PanelTests
{
    // The Lua side: panel_create hears each outcome; panel_bag stays open under the next panel, and
    // panel_main, the main interface, needs no type for that.
    const string Lua = @"panel_create = {}
function panel_create.CallPanelFinish(n, go) print('finish ' .. n .. ' ' .. tostring(go ~= nil)) end
panel_bag = { GetUIType = function() return 1 end, CloseUI = function() print('bag closed') end }";

    static PanelManager Start()
    {
        TestGame.Start();
        // Loaded after TestGame.Start, so the panel callbacks and UI types exist before any panel
        // is pushed.
        State.DoString(Lua);
        return Mgr<PanelManager>("PanelManager");
    }

    [Fact]
    public void PushPanelCreatesReusesAndRefuses()
    {
        var p = Start();
        p.PushPanel("panel_mail", 0);
        // This push arrives while the first load is still running, so it is refused with a log
        // instead of loading twice.
        p.PushPanel("panel_mail", 0);
        Assert.True(TestGame.Logged("UI panel_mailIs Creating! Wait!!"));
        TestGame.RunUntil(() => TestGame.Logged("CreatePanel::>> panel_mail"));
        // The 0 given to PushPanel comes back as the first argument, and true means a panel object
        // was passed.
        Assert.True(TestGame.Logged("finish 0 true"));
        var mail = p.GetUI("panel_mail");
        p.PushPanel("panel_mail", 0);
        Assert.True(TestGame.Logged("panel_mail is current interface"));

        // panel_bag on top hides panel_mail. Pushing panel_mail again reactivates the same object
        // instead of loading a new one.
        p.PushPanel("panel_bag", 0);
        TestGame.RunUntil(() => p.GetUI("panel_bag") != null);
        Assert.False(mail.gameObject.activeSelf);
        p.PushPanel("panel_mail", 0);
        Assert.True(mail.gameObject.activeSelf);
        // Replacing with panel_main drops panel_mail from lookup, while panel_bag stays until
        // RemoveUI.
        p.ReplacePanel("panel_main", 0);
        TestGame.RunUntil(() => p.GetUI("panel_main") != null);
        Assert.Null(p.GetUI("panel_mail"));
        p.RemoveUI("panel_bag");
        Assert.Null(p.GetUI("panel_bag"));

        // Already under its root but not in the stack: only shown.
        var other = Object.Instantiate(p.GetUI("panel_main").gameObject);
        other.name = "panel_other";
        other.SetActive(false);
        other.transform.SetParent(Gm.OtherRoot);
        p.PushPanel("panel_other", (int)emFunType.IS_OTHER_TYPE);
        Assert.True(other.activeSelf);
        Assert.Null(p.GetUI("panel_other"));
    }

    [Fact]
    public void FailedLoadsTellLuaAndCanBeAskedAgain()
    {
        var p = Start();
        // With no such bundle the load fails at once. Lua hears finish 0 false, and no pending
        // state is left, so the second push is not refused as Creating.
        p.PushPanel("panel_none", 0);
        p.PushPanel("panel_none", 0);
        Assert.False(TestGame.Logged("UI panel_noneIs Creating"));
        Assert.True(TestGame.Logged("finish 0 false"));

        // effect_ui loads as a bundle but holds no panel, so the failure comes only after the
        // load, with index 1.
        p.PushPanel("effect_ui", 1);
        TestGame.RunUntil(() => TestGame.Logged("effect_ui is No exit"));
        Assert.True(TestGame.Logged("finish 1 false"));
        // After that failure the name is no longer pending, so asking again starts a new load.
        p.PushPanel("effect_ui", 1);
        Assert.False(TestGame.Logged("UI effect_uiIs Creating"));
    }

    [Fact]
    public void CreatedPanelsGoUnderTheirRootsAndTheStackRulesHold()
    {
        var p = Start();
        var g = Gm;
        int done = 0;
        // Each type picks a root: IS_WINDOW_TYPE goes under WindowRoot, IS_OTHER_TYPE under
        // OtherRoot and IS_NEW_ROOT under an object named GuiCamera1. panel_none still calls back,
        // so done reaches 4.
        p.CreatePanelObj("panel_main", (int)emFunType.IS_WINDOW_TYPE, () => done++);
        p.CreatePanelObj("panel_bag", (int)emFunType.IS_OTHER_TYPE, () => done++);
        p.CreatePanelObj("panel_mail", (int)emFunType.IS_NEW_ROOT, () => done++);
        p.CreatePanelObj("panel_none", 0, () => done++);
        TestGame.RunUntil(() => done == 4);
        LuaBehaviour main = p.GetUI("panel_main"), bag = p.GetUI("panel_bag");
        Assert.Same(g.WindowRoot, main.transform.parent);
        Assert.Same(g.OtherRoot, bag.transform.parent);
        Assert.Equal("GuiCamera1", p.GetUI("panel_mail").transform.parent.name);
        // CreatePanelObj leaves panel_main inactive until it is shown through the stack.
        Assert.False(main.gameObject.activeSelf);

        // A panel already in the stack is not pushed again, so the top is still panel_mail.
        p.AddPanelToStack(bag);
        p.ReplacePanel("panel_main", 0);
        Assert.Null(p.GetUI("panel_mail"));
        Assert.True(main.gameObject.activeSelf);
        // Only the main interface is open, which CheckUIActive does not count.
        Assert.False(p.CheckUIActive());

        // panel_main is current and main interface, so it stays open under the window.
        p.PushPanel("panel_bag", 1);
        Assert.True(p.CheckUIActive());
        // A name passed to CloseAllUI spares that panel.
        p.CloseAllUI("panel_bag");
        Assert.True(bag.gameObject.activeSelf);
        // Without a name every panel is closed, including one with UI type 1, through its Lua
        // CloseUI. The main interface stays shown.
        p.CloseAllUI();
        Assert.True(TestGame.Logged("bag closed"));
        Assert.False(p.CheckUIActive());
        Assert.True(main.gameObject.activeSelf);

        // ClearFunctionUI removes panel_bag but keeps panel_main, and ClearAllUI removes both.
        p.ClearFunctionUI();
        Assert.Null(p.GetUI("panel_bag"));
        Assert.NotNull(p.GetUI("panel_main"));
        p.ClearAllUI();
        Assert.Null(p.GetUI("panel_main"));

        // After a reset, once the freed panels are gone, panel_main still counts as main interface.
        p.Reset();
        // One frame lets the freed panel objects be destroyed before panel_main is loaded again.
        Host.Step();
        p.PushPanel("panel_main", 0);
        TestGame.RunUntil(() => p.GetUI("panel_main") != null);
        Assert.False(p.CheckUIActive());
    }

    [Fact]
    public void BundlesAndAssetsLoadOrFailAsDescribed()
    {
        var p = Start();
        // Preloads the effect_ui bundle so the later effect_fire request reads it from cache.
        p.preEffectAB("effect_ui");
        GameObject fx = null;
        // The callback has already run when the next line executes, so the none bundle path
        // answers without waiting.
        p.GetEffectObj("none", "effect_click", o => fx = o);
        Assert.Equal("effect_click", fx.name);
        p.GetEffectObj("panel_bag", "panel_bag", o => fx = o);
        TestGame.RunUntil(() => fx.name == "panel_bag");
        // The bundle exists but lacks the asset, so the callback gets null.
        p.GetEffectObj("effect_ui", "effect_fire", o => fx = o);
        TestGame.RunUntil(() => fx == null);
        p.GetEffectObj("none", "effect_fire", o => fx = o);
        Assert.True(TestGame.Logged("effect_fire is Load fail"));

        // Asset names are case-sensitive: Panel_Mail fails while panel_mail loads, and each
        // outcome reaches Lua with its own index.
        p.LoadObj("panel_mail", 7);
        p.LoadObj("Panel_Mail", 8);
        p.LoadObj("panel_none", 9);
        TestGame.RunUntil(() => TestGame.Logged("finish 7 true") && TestGame.Logged("finish 8 false") && TestGame.Logged("finish 9 false"));

        GameObject board = null, other = null;
        p.LoadCityBuildBoard("buildboard_pic", o => board = o);
        p.CreateOtherObj("panel_bag", o => other = o);
        TestGame.RunUntil(() => board != null && other != null);
        Assert.Equal("panel_bag", other.name);
        // A bundle without the board asset yields null.
        p.LoadCityBuildBoard("effect_ui", o => board = o);
        TestGame.RunUntil(() => board == null);

        // The bundle is released two seconds after CreateOtherObj, even when it lacks the asset.
        AssetBundle ab = null;
        // This callback would set other to null. other is still non-null at the end, which proves
        // it never ran.
        p.CreateOtherObj("effect_ui", o => other = null);
        // Reads the cached bundle through DBManager so the test can watch it turn null once
        // released.
        Mgr<DBManager>("DBManager").SetDBCtr(DBCtrlType.Type_Get, "effect_ui", null, null, a => ab = a, true);
        Assert.NotNull(ab);
        TestGame.RunUntil(() => ab == null, 3);
        Assert.NotNull(other);
    }

    [Fact]
    public void TimersFireOnceAfterTheirDelayUntilStopped()
    {
        TestGame.Start();
        var t = Mgr<TimerManager>("TimerManager");
        var fired = new List<object>();
        float t0 = Time.time;
        // The longer delay is added first, yet a fires about 1 s in and b about 2 s in, so order
        // follows due time, not adding order.
        t.Add(2, x => fired.Add(x), "b");
        t.Add(1, x => fired.Add(x), "a");
        TestGame.RunUntil(() => fired.Count == 1);
        Assert.InRange(Time.time - t0, 1f, 1.1f);
        Host.RunSeconds(2);
        Assert.Equal(new object[] { "a", "b" }, fired);

        t.Add(1, x => fired.Add(x), "c");
        // c survives the stop and start pair, and d is added later. Reset drops both, so neither
        // fires in 4 seconds and the count stays 2.
        t.StopAllTimer();
        t.StartAllTimer();
        t.Add(3, x => fired.Add(x), "d");
        t.Reset();
        Host.RunSeconds(4);
        Assert.Equal(2, fired.Count);
        // A zero delay still fires only through the timer loop, within the next second.
        t.Add(0, x => fired.Add(x), "e");
        Host.RunSeconds(1);
        Assert.Equal("e", fired[2]);
    }
}
