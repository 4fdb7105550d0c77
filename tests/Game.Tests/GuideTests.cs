/*
 * Drives the guide controller on the loaded guide root through its public calls. The checks read
 * the result in three places: the scene hierarchy, the cover's children and the Lua print log. The
 * Lua chunk run as load_first replaces each noviceguide callback with a stub that prints its name
 * and arguments, so Count on the log tells how often, and with what, the controller called back.
 * Every test first calls Guide, which starts the game, builds the city and caches a button, a
 * slider and a building in the static fields.
 */
using System.Collections;
using System.Linq;
using LuaFramework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;
using static TestGame;

// The novice guide on the GuideRoot bundle, driven as the Lua side's noviceguide module drives it.
public class GuideTests
{
    /// <summary>
    /// Each stub prints "ng." plus its name and its arguments turned to strings and joined by
    /// commas, so a call with 8 and 0.5 logs ng.callluafun(8,0.5). getStringTranslation prefixes
    /// "exit " to its key, getbuildSize answers a fixed pair, and builds holds the single building
    /// the city is built from.
    /// </summary>
    const string Lua = @"
noviceguide = {}
for _, n in ipairs({'callluafun', 'ActGuide', 'BtnCallBack', 'exitguide', 'checkuibytime', 'showfingerobj',
    'continueguide', 'AutoSpicalBtncCallBack', 'removeinputfiled', 'removeslider'}) do
  noviceguide[n] = function(...)
    local t = {} for i, v in ipairs({...}) do t[i] = tostring(v) end
    print('ng.' .. n .. '(' .. table.concat(t, ',') .. ')')
  end
end
function getStringTranslation(k) return 'exit ' .. k end
function getbuildSize(k) return '120', '90' end
builds = { [11] = { pos = 1, id = 11, build_status = 1, build_type = 10, level = 3, cdtime = 0, bonus = 0, chest = 0 } }
";
    /// <summary>
    /// Path of the guide cover below the GUI root; On and Find append child paths to it, and On
    /// with an empty string tests the cover itself.
    /// </summary>
    const string C = "Canvas1/GuiCamera1/GuideRoot/GuideCover";
    /// <summary>
    /// Static, so each keeps the previous test's object until Guide assigns it again.
    /// </summary>
    static Button btn;
    static Slider bar;
    static Transform build;

    /// <summary>
    /// Every path is resolved from the object tagged GUIRoot.
    /// </summary>
    static T Find<T>(string path) where T : Component { return Util.Get<T>(GameObject.FindWithTag("GUIRoot"), path); }
    /// <summary>
    /// Reads activeSelf only, so an active child under an inactive parent still counts as on.
    /// </summary>
    static bool On(string child) { return Find<Transform>(C + child).gameObject.activeSelf; }
    /// <summary>
    /// The parent's name tells whether a target was lifted under GuideCover or put back.
    /// </summary>
    static string Parent(Component c) { return c.transform.parent.name; }

    // Starts the game, loads the guide root as LoadingFirst does and enters the city with one building.
    static NoviceGuideCtr Guide()
    {
        // The chunk runs as load_first, so the noviceguide stubs and the builds table exist before
        // the guide calls into Lua.
        TestGame.Start(null, ("load_first", Lua));
        var gm = Gm;
        gm.LoadingFirst(new Hashtable());
        // LoadingFirst does not set GuideRoot at once, so the host steps until it is set.
        TestGame.RunUntil(() => gm.GuideRoot != null);
        gm.SetWorldActive(true, true, true, true);
        // State["builds"] is the Lua builds table read as a Hashtable; it gives the city its one
        // building.
        Mgr<CityManager>("CityManager").SetBuildHash((Hashtable)State["builds"]);
        gm.preCreateCity();
        Host.RunSeconds(1);
        gm.SetCurGameState(9);
        btn = Find<Button>("Canvas1/GuiCamera1/Cover/loading/loginbtn");
        bar = Find<Slider>("Canvas1/GuiCamera1/Cover/loading/Slider");
        build = Find<Transform>("Canvas/ScrollView/Viewport/Content/Map/Build/1");
        // The controller is taken from this game's guide root, so it belongs to the fresh start
        // above.
        return gm.GuideRoot.GetComponent<NoviceGuideCtr>();
    }

    [Fact]
    public void HighlightLiftsTargetsUnderTheCoverAndPutsThemBack()
    {
        var guide = Guide();
        Vector3 pos = btn.transform.localPosition;
        // Of the many arguments, the asserts rely on the frame size 100 by 50, the direction 5,
        // and the button and slider as the targets lifted under the cover.
        guide.AddBtnListener(1, btn, 0, "", "", "", 0, 0, false, 0, 100, 50, 0, "", 5, btn.transform, null, bar.transform);
        Assert.Equal("GuideCover", Parent(btn));
        Assert.Equal("GuideCover", Parent(bar));
        var frame = Find<RectTransform>(C + "/kuang");
        Assert.Equal(new Vector2(100, 50), frame.sizeDelta);
        Assert.Equal(btn.transform.position.x, frame.position.x);
        Assert.Equal(-90f, Find<Transform>(C + "/Finger").localEulerAngles.z); // direction 5 wraps to 1
        // The finger stays hidden at first and shows within 0.6 s.
        Assert.False(On("/Finger"));
        Host.RunSeconds(0.6f);
        Assert.True(On("/Finger"));

        // ResumeUI must restore each target's old parent, sibling index and local position: the
        // slider ends at index 1 and the button at index 2 under loading.
        guide.ResumeUI();
        Assert.Equal("loading", Parent(btn));
        Assert.Equal(1, bar.transform.GetSiblingIndex());
        Assert.Equal(2, btn.transform.GetSiblingIndex());
        Assert.Equal(pos, btn.transform.localPosition);
        Assert.False(On("/kuang") || On("/Finger"));

        // A world target sits under the cover at its offset from the GUI camera; ResumeCity puts it back.
        Vector3 world = build.position, local = build.localPosition;
        guide.ChangeUIParent(true, new[] { build });
        // Under the cover the building's local position equals its world position minus the GUI
        // camera's position.
        Assert.Equal(world - Find<Transform>("Canvas/GuiCamera").position, build.localPosition);
        guide.ResumeCity();
        Assert.Equal("Build", Parent(build));
        Assert.Equal(local, build.localPosition);
    }

    [Fact]
    public void ShowBuildLiftsTheBuildingAndItsClickWorksOnce()
    {
        var guide = Guide();
        guide.AddBuildGuideData(0, 1, "", "", "", 0, 0);
        guide.SetCoverObjAct(true);
        Host.RunSeconds(2); // the city pans to the building first
        Assert.Equal("GuideCover", Parent(build));
        // The building's own collider is disabled while it sits under the cover.
        Assert.False(build.GetComponent<BoxCollider>().enabled);
        Assert.True(On("/FingerBuildObj"));

        var cover = Find<Button>(C + "/buildcover");
        // The first click on the build cover returns the building, re-enables its collider and
        // hides the build cover and its finger.
        cover.OnPointerClick(new PointerEventData());
        Assert.Equal("Build", Parent(build));
        Assert.True(build.GetComponent<BoxCollider>().enabled);
        Assert.False(On("/buildcover") || On("/FingerBuildObj"));
        // A second click, sent through onClick, must not advance the guide again; ActGuide is
        // logged once in total.
        cover.onClick.Invoke();
        Host.RunSeconds(2);
        Assert.Equal(1, Count("ng.ActGuide()"));
    }

    [Fact]
    public void GuidedButtonReportsItsStepOnceThenShowsTheLastText()
    {
        var guide = Guide();
        // Here the type is 2, the last text is "Well done" and the portrait is ren_1.
        guide.AddBtnListener(1, btn, 2, "", "Well done", "ren_1", 0, 0, false, 1, 100, 50, 0, "", 0, btn.transform);
        // SetLuaFun sets the step id that callluafun reports, here 7.
        guide.SetLuaFun(7);
        Find<Button>(C).OnPointerClick(new PointerEventData()); // type 2: the cover takes no clicks
        Assert.Equal(0, Count("ng.callluafun"));
        btn.OnPointerClick(new PointerEventData());
        // Two clicks report only once, as a single callluafun(7).
        btn.OnPointerClick(new PointerEventData());
        Assert.Equal(1, Count("ng.callluafun(7)"));

        // Removing the listener puts the button back under loading and starts the last text.
        guide.RemoveBtnListener(btn);
        Assert.Equal("loading", Parent(btn));
        Host.RunSeconds(1);
        Assert.Equal("Well done", Find<Text>(C + "/MsgObj/RMsg/bg/ChatText").text);
        // From the removal, ActGuide has not fired by 10.5 s (1 + 9.5) and has fired by 11.5 s.
        Host.RunSeconds(9.5f);
        Assert.Equal(0, Count("ng.ActGuide()"));
        Host.RunSeconds(1); // the last text stays 10 s, then the next step after 0.2 s
        Assert.Equal(1, Count("ng.ActGuide()"));
        // After removal a click no longer reaches callluafun.
        btn.OnPointerClick(new PointerEventData());
        Assert.Equal(1, Count("ng.callluafun"));
    }

    [Fact]
    public void Type4MovesNothingAnd60HoldsTheButtonUntilTheText()
    {
        var guide = Guide();
        // Type 4 leaves the button under its own parent.
        guide.AddBtnListener(1, btn, 4, "", "", "", 0, 0, false, 0, 0, 0, 0, "", 0, btn.transform);
        Assert.Equal("loading", Parent(btn));
        guide.RemoveBtnListener(btn);

        guide.SetLuaFun(5);
        // Step 60 disables the button while its text "Tap it" is typed, and shows no finger.
        guide.AddBtnListener(60, btn, 0, "Tap it", "", "ren_1", 0, 0, false, 1, 0, 0, 0, "", 0, btn.transform);
        Assert.False(btn.enabled);
        Host.RunSeconds(0.6f);
        Assert.False(On("/Finger"));
        Host.RunSeconds(1.5f); // typed, then the 1 s delay
        // Once the text is typed and the delay has passed, the button is enabled again and
        // BtnCallBack is called instead of tying the click to callluafun.
        Assert.True(btn.enabled);
        Assert.Equal(1, Count("ng.BtnCallBack()"));
        btn.OnPointerClick(new PointerEventData()); // not hooked to the step
        Assert.Equal(0, Count("ng.callluafun"));
    }

    [Fact]
    public void SliderAndInputReportTheirFirstChangeAndTimeOut()
    {
        var guide = Guide();
        var input = new GameObject("name").AddComponent<InputField>();
        guide.AddSliderListener(bar, 0, false, bar.transform);
        Assert.Equal("GuideCover", Parent(bar));
        guide.SetLuaFun(8);
        // Only the first change reports, so the log gets 0.5 and never 0.75.
        bar.value = 0.5f;
        bar.value = 0.75f;
        guide.RemoveSliderListener(bar);
        Assert.Equal("loading", Parent(bar));
        guide.SetLuaFun(9);
        // After removal the slider reports nothing, even under the new step id 9.
        bar.value = 1f;
        guide.AddInputFiledListener(input, 0, false, input.transform);
        input.text = "Ann";
        input.text = "Anna";
        guide.RemoveInputFiledListerner(input);
        // As with the slider, only "Ann" is reported; "Anna" and the text set after removal are
        // not.
        input.text = "Annie";
        Assert.Equal(new[] { "ng.callluafun(8,0.5)", "ng.callluafun(9,Ann)" }, Host.Log.Where(l => l.StartsWith("ng.callluafun")));

        // Timed steps: the button is pressed for the player; input and slider are handed back to Lua.
        guide.SetLuaFun(3);
        // The 2 is the wait: nothing happens at 1.9 s, and by 2.1 s the button has been pressed
        // for the player and AutoSpicalBtncCallBack is logged.
        guide.AddBtnListener(1, btn, 0, "", "", "", 0, 2, false, 0, 0, 0, 0, "", 0, btn.transform);
        Host.RunSeconds(1.9f);
        Assert.Equal(0, Count("ng.callluafun(3)"));
        Host.RunSeconds(0.2f);
        Assert.Equal(1, Count("ng.callluafun(3)"));
        Assert.Equal(1, Count("ng.AutoSpicalBtncCallBack()"));
        guide.RemoveBtnListener(btn);
        // Given a time of 1 s, the input field calls removeinputfiled and the slider calls
        // removeslider instead of reporting a value.
        guide.AddInputFiledListener(input, 1, false, input.transform);
        Host.RunSeconds(1.1f);
        guide.AddSliderListener(bar, 1, false, bar.transform);
        Host.RunSeconds(1.1f);
        Assert.Equal(1, Count("ng.removeinputfiled()"));
        Assert.Equal(1, Count("ng.removeslider()"));
    }

    [Fact]
    public void MessageIsTypedAndACoverClickFinishesIt()
    {
        var guide = Guide();
        guide.SetLuaFun(3);
        // The name ren_4 shows the ren_3 portrait, and the text is prefixed with the speaker "Bob:
        // ".
        guide.AddShowMsg(0, "Hello", "ren_4", "Bob", 0, 1, 0, 0);
        guide.SetCoverObjAct(true);
        var text = Find<Text>(C + "/MsgObj/LMsg/bg/ChatText");
        Assert.False(On("/MsgObj/RMsg"));
        Host.RunSeconds(0.45f);
        Assert.Equal("ren_3", Find<Image>(C + "/MsgObj/LMsg/bg/Lplayer").sprite.name);
        // At 0.45 s the text is still being typed.
        Assert.NotEqual("Bob: Hello", text.text);
        // A cover click completes the typing at once.
        Find<Button>(C).OnPointerClick(new PointerEventData());
        Assert.Equal("Bob: Hello", text.text);
        // About a second later the step reports callluafun(3) and the message object is hidden.
        Host.RunSeconds(1.1f);
        Assert.Equal(1, Count("ng.callluafun(3)"));
        Assert.False(On("/MsgObj"));

        // A name that is neither key nor value falls back to the first portrait.
        guide.AddShowMsg(0, "Hi", "nobody", "", 0, 1, 0, 0);
        Host.RunSeconds(0.1f);
        Assert.Equal("ren_1", Find<Image>(C + "/MsgObj/LMsg/bg/Lplayer").sprite.name);
        // HideMsg ends the message and schedules the next step, so ActGuide is not logged after
        // 0.15 s but is after 0.25 s.
        guide.HideMsg();
        Host.RunSeconds(0.15f);
        Assert.Equal(0, Count("ng.ActGuide()"));
        Host.RunSeconds(0.1f); // a step under 0.1 s waits 0.2 s
        Assert.Equal(1, Count("ng.ActGuide()"));
    }

    [Fact]
    public void CoverTypesProcessBarAutoShowAndBuildGuide()
    {
        var guide = Guide();
        Image image = Find<Image>(C);
        Button click = Find<Button>(C);
        var box = Find<BoxCollider>(C);
        // Type 2 keeps the image and the collider but turns the button off, with the image alpha
        // at 0.004.
        guide.ShowConverObjByType(2);
        Assert.True(image.enabled && box.enabled && !click.enabled);
        Assert.Equal(0.004f, image.color.a);
        // Type 4 turns all three off.
        guide.ShowConverObjByType(4);
        Assert.False(image.enabled || box.enabled || click.enabled);
        // The frame takes the 80 by 20 size given, and the bar is lifted under the cover.
        guide.AddToProcessBar(bar.gameObject, 80, 20, "", 0);
        Assert.Equal("GuideCover", Parent(bar));
        Assert.Equal(new Vector2(80, 20), Find<RectTransform>(C + "/kuang").sizeDelta);
        guide.RemoveProcessBar();
        Assert.Equal("loading", Parent(bar));

        // The auto shown step frames its target, types its text and then asks Lua for the next step.
        guide.SetAutoShowUI("Look", "ren_1", "", 0, false, 0.5f, bar.transform);
        Assert.True(On("/kuang"));
        // At 0.6 s the text is fully typed.
        Host.RunSeconds(0.6f);
        Assert.Equal("Look", Find<Text>(C + "/MsgObj/RMsg/bg/ChatText").text);
        Assert.True(On("/Finger")); // shown once typed
        // By 1.1 s the message is hidden, but ActGuide waits about 2 s more.
        Host.RunSeconds(0.5f);
        Assert.False(On("/MsgObj"));
        Assert.Equal(0, Count("ng.ActGuide()"));
        Host.RunSeconds(2f); // the default 2 s to the next step
        Assert.Equal(1, Count("ng.ActGuide()"));

        // A building step shows its text, then pans to the building with the cover nearly clear.
        guide.AddBuildGuideData(2, 1, "There", "ren_1", "", 0, 0.5f);
        // After 1 s the text step is still running and the building has not moved; by 3 s it is
        // lifted.
        Host.RunSeconds(1);
        Assert.Equal("Build", Parent(build));
        Host.RunSeconds(2);
        Assert.Equal("GuideCover", Parent(build));
        Assert.Equal(0.004f, image.color.a);
    }

    [Fact]
    public void WaitPollingAndTheExitButtonAfterTheIdleTime()
    {
        var guide = Guide();
        guide.AddToProcessBar(bar.gameObject, 80, 20, "", 0);
        // SetWaitTime(2) fires ActGuide after 2 s, returns the process bar and hides the cover.
        guide.SetWaitTime(2);
        Host.RunSeconds(2.1f);
        Assert.Equal(1, Count("ng.ActGuide()"));
        Assert.Equal("loading", Parent(bar));
        Assert.False(On(""));
        guide.SetWaitTime(2);
        guide.SetWaitTime(0.5f); // under 1 s cancels
        Host.RunSeconds(3);
        Assert.Equal(1, Count("ng.ActGuide()"));

        // checkui polls after 1 s, then every 5 s, until cancelled; with the cover up it hides Lua's finger.
        guide.SetValueToGuideGame(true, true);
        Host.RunSeconds(1.1f);
        // The first poll lands within 1.1 s; after cancelling, 6 s bring no second poll.
        Assert.Equal(1, Count("ng.checkuibytime()"));
        guide.CancelInvokeFun("checkui");
        Host.RunSeconds(6);
        Assert.Equal(1, Count("ng.checkuibytime()"));
        // With the cover active, a poll logs showfingerobj(false).
        guide.SetCoverObjAct(true);
        guide.StartInvokeFun("checkui");
        Host.RunSeconds(1.1f);
        Assert.Equal(1, Count("ng.showfingerobj(false)"));
        guide.CancelInvokeFun("checkui");
        // RunCheckUI starts the same polling again after it was cancelled.
        guide.RunCheckUI();
        Host.RunSeconds(1.1f);
        Assert.Equal(2, Count("ng.showfingerobj(false)"));

        // While guiding, the exit button appears after the 30 s idle time; pressing it leaves the guide.
        guide.RecordTime(true);
        var exit = Find<Button>("Canvas1/GuiCamera1/ExitGuide");
        Host.RunSeconds(29.5f);
        Assert.False(exit.gameObject.activeSelf);
        Host.RunSeconds(1);
        Assert.True(exit.gameObject.activeSelf);
        // The label comes from the Lua getStringTranslation with the key T_7249.
        Assert.Equal("exit T_7249", Find<Text>("Canvas1/GuiCamera1/ExitGuide/Text").text);
        exit.OnPointerClick(new PointerEventData());
        Assert.Equal(1, Count("ng.exitguide()"));
        // The click calls exitguide and hides both the exit button and the cover.
        Assert.False(exit.gameObject.activeSelf || On(""));
    }

    [Fact]
    public void CityAttackSetsStates11Then9AndTheGuideGoesOn()
    {
        var guide = Guide();
        var gm = Gm;
        // GuideToFighttown sets bGuideWorld, and EndGuildTOFightTown clears it.
        guide.GuideToFighttown(true, "Go", "ren_1", 0, 1);
        Assert.True(guide.bGuideWorld);
        guide.EndGuildTOFightTown();
        Assert.False(guide.bGuideWorld);

        // StartCityAnima sets state 11 and adds a CityAtk clone under the city map.
        guide.StartCityAnima();
        Assert.Equal(11, gm.GetGameState());
        Assert.NotNull(Find<CityAtkCtr>("Canvas/CityMap/Map/CityAtk(Clone)"));
        // After about 5 s the clone is gone, the state is 9 again and the guide advances once.
        Host.RunSeconds(5.1f);
        Assert.Equal(9, gm.GetGameState());
        Assert.Null(Find<CityAtkCtr>("Canvas/CityMap/Map/CityAtk(Clone)"));
        Assert.Equal(1, Count("ng.ActGuide()"));

        guide.ContinueGuide(); // in the city (state 0) nothing follows
        // Once the world map is created, ContinueGuide leads to continueguide within 3.1 s.
        gm.CreateMap("world");
        guide.ContinueGuide();
        Host.RunSeconds(3.1f);
        Assert.Equal(1, Count("ng.continueguide()"));
    }
}
