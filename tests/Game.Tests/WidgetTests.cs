/*
 * WidgetTests boots the game, loads Lua stubs that print, pushes the panel_widgets panel and calls
 * the widgets' handlers directly. Tap and Drag replay the order in which Unity's event system
 * calls those handlers. Results are read from the host log, from LogManager's list, and from the
 * audio sources under MusicManager. Because panel and the AppConst flags are static, each test
 * starts again through Open or resets what it changed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LuaFramework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;
using static TestGame;

// The common widgets on the panel_widgets bundle. Pointer events come as Unity's event system
// hands them to the object under the finger.
public class WidgetTests
{
    /// <summary>
    /// Every Lua global the widgets call prints a marker, so the tests can count the calls through
    /// the log.
    /// </summary>
    const string Lua = @"noviceguide = { showfingerobj = function(b) print('finger ' .. tostring(b)) end }
chat_uilist = {}
function chat_uilist.ReciveChat() print('recive') end
function chat_uilist.SetViewChatMode(b) print('mode ' .. tostring(b)) end
function chat_uilist.SetUIActiveByName(n, b) print('row ' .. n .. ' ' .. tostring(b)) end
function list_bottom() print('list end') end";

    /// <summary>
    /// Set by each Open, and replaced when the next test opens the panel.
    /// </summary>
    static GameObject panel;
    static T W<T>(string path) where T : Component { return Util.Get<T>(panel, path); }
    /// <summary>
    /// Buttons record their name and panel path here when tapped, for example " btn
    /// panel_widgets/btn".
    /// </summary>
    static string LastLog() { return Mgr<LogManager>("LogManager").DataList.Last(); }

    // Starts the game and opens the panel as the Lua side does.
    static void Open()
    {
        TestGame.Start();
        State.DoString(Lua);
        var p = Mgr<PanelManager>("PanelManager");
        p.PushPanel("panel_widgets", 0);
        // PushPanel loads the panel across frames, so frames run until PanelManager returns it.
        TestGame.RunUntil(() => p.GetUI("panel_widgets") != null);
        panel = p.GetUI("panel_widgets").gameObject;
    }

    // Down, up, and the click on the object pressed.
    static void Tap(Button b)
    {
        var e = new PointerEventData();
        b.OnPointerDown(e);
        b.OnPointerUp(e);
        // A single event object carries the press through all three handlers.
        b.OnPointerClick(e);
    }

    // A drag by dy that stops before the finger lifts.
    static void Drag<T>(T h, float dy) where T : IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        // The delta is the only movement; the second OnDrag has no delta, so the content moves by
        // exactly dy.
        var e = new PointerEventData { delta = new Vector2(0, dy) };
        (h as Selectable)?.OnPointerDown(e);
        h.OnBeginDrag(e);
        h.OnDrag(e);
        h.OnDrag(new PointerEventData());
        h.OnEndDrag(e);
        (h as Selectable)?.OnPointerUp(e);
    }

    // The sounds playing the clip, each on its own source under the MusicManager.
    static int Playing(string clip)
    {
        // A source counts only if it is playing and its clip has this name.
        return Mgr<MusicManager>("MusicManager").GetComponentsInChildren<AudioSource>().Count(s => s.isPlaying && s.clip.name == clip);
    }

    [Fact]
    public void TapsClickOnceWithTheirSoundsAndAreLoggedByPath()
    {
        Open();
        UIButton btn = W<UIButton>("btn");
        UIButton2 btn2 = W<UIButton2>("btn2");
        UINormalButton normal = W<UINormalButton>("normal");
        int clicks = 0;
        foreach (Button b in new Button[] { btn, btn2, normal }) b.onClick.AddListener(() => clicks++);
        Tap(btn);
        Assert.Equal(1, clicks);
        Assert.Equal(" btn panel_widgets/btn", LastLog());
        Assert.Equal(1, Count("finger false"));
        // One tap gives one click, logs its path, calls showfingerobj(false) once and finds its
        // default sound.
        Assert.Equal(0, Count("no sound"));

        btn.SetBtnSound("tick", "tock");
        btn2.SetBtnSound("ping", "");
        btn2.setbtnenable(false);
        Tap(btn);
        Tap(btn2);
        Assert.Equal(3, clicks);
        // setbtnenable(false) neither stops the click nor disables the component.
        Assert.True(btn2.enabled);
        Assert.Equal(" btn2 panel_widgets/btn2", LastLog());
        // Only missing sounds are logged: "tick" and "tock" from btn and "ping" from btn2; btn2's
        // empty second sound logs nothing, making three in all.
        Assert.Equal(new[] { 1, 1, 1, 3 }, new[] { Count("no sound tick"), Count("no sound tock"), Count("no sound ping"), Count("no sound") });

        // UINormalButton: a second tap within 0.3 s is dropped; the click sound follows the click.
        Tap(normal);
        Tap(normal);
        // The second tap within 0.3 s is dropped, so the count rises by 1, not 2, and one click
        // sound plays.
        Assert.Equal(4, clicks);
        Assert.Equal(1, Playing("effect_click_01"));
        Host.RunSeconds(0.34f);
        normal.SetBtnSound("", "");
        Tap(normal);
        Assert.Equal(5, clicks);
        // With both sounds set to empty, the click after 0.34 s goes through but no click sound is
        // playing.
        Assert.Equal(0, Playing("effect_click_01"));
        // Five clicks, not six taps: btn 2, btn2 1, normal 2; the dropped tap does not call
        // showfingerobj.
        Assert.Equal(5, Count("finger false"));
    }

    [Fact]
    public void PressesReleasedOffTheButtonOrTurnedIntoAScrollGiveNoClick()
    {
        Open();
        UIScrollRect scroll = W<UIScrollRect>("list");
        foreach (Button b in new Button[] { W<UIButton>("btn"), W<UIButton2>("btn2") })
        {
            int clicks = 0;
            b.onClick.AddListener(() => clicks++);
            // Pressed, dragged off and released elsewhere.
            var e = new PointerEventData();
            b.OnPointerDown(e);
            b.OnPointerExit(e);
            b.OnPointerUp(e);
            // Pressed in a list that takes the drag: the event system ends the press with a pointer up.
            b.transform.SetParent(scroll.content);
            b.OnPointerEnter(e);
            b.OnPointerDown(e);
            scroll.OnBeginDrag(e);
            // The press ends while the drag is running, which is how the event system ends a press
            // that became a scroll.
            e.dragging = true;
            b.OnPointerUp(e);
            scroll.OnDrag(e);
            scroll.OnEndDrag(e);
            Assert.Equal(0, clicks);
            Tap(b);
            // After both aborted presses, a plain tap still clicks, so no press state is left
            // behind.
            Assert.Equal(1, clicks);
        }
        // Only the two successful taps, one per button, call showfingerobj.
        Assert.Equal(2, Count("finger false"));
    }

    [Fact]
    public void LoadingMusicLoopsAndButtonSoundsFollowTheirSwitches()
    {
        Open();
        AudioSource music = Mgr<MusicManager>("MusicManager").GetComponent<AudioSource>();
        // The loading clip starts on MusicManager's own source and loops.
        Assert.True(music.isPlaying && music.loop && music.clip.name == "loading");
        Gm.SetMusicOn(false);
        Assert.False(music.isPlaying);
        Gm.SetMusicOn(true);
        Assert.True(music.isPlaying);

        // With the sound off a tap plays no click.
        Gm.SetSoundOn(false);
        Tap(W<UINormalButton>("normal"));
        // Switching the sound off silences the button click even though the music switch is
        // separate.
        Assert.Equal(0, Playing("effect_click_01"));
    }

    [Fact]
    public void ListShowsTheRowsInViewAsDragsOnItsButtonsMoveIt()
    {
        Open();
        UIScrollRect scroll = W<UIScrollRect>("list");
        UIBindChild_List list = W<UIBindChild_List>("list/Content");
        UIButton1 btn = W<UIButton1>("list/Content/row/btn");
        var rows = new Hashtable();
        // Keys are doubles, as in Lua tables; UpdateData creates one child per row.
        for (int i = 1; i <= 5; i++) rows[(double)i] = new Hashtable();
        list.SendMessage("UpdateData", rows);
        var members = new List<SpecialListMember>();
        for (int i = 0; i < list.transform.childCount; i++)
            members.Add(new SpecialListMember { fHeight = 200, ChildList = { (RectTransform)list.transform.GetChild(i) } });
        // One character per member: 1 if its row is shown, 0 if hidden.
        Func<string> shown = () => string.Concat(members.Select(m => m.ChildList[0].gameObject.activeSelf ? "1" : "0"));
        int clicks = 0;
        btn.onClick.AddListener(() => clicks++);

        scroll.SetList(list);
        scroll.SetLuaFun(State.GetFunction("list_bottom"));
        scroll.SetChildList(members, 10);
        // At offset 0 the view shows only the first two rows.
        Assert.Equal("11000", shown());
        Tap(btn);
        Drag(btn, 500);
        Assert.Equal(new Vector2(0, 500), scroll.content.anchoredPosition);
        Assert.Equal("01110", shown());
        // A drag that starts on the button moves the list to 500, showing rows 2 to 4, and does
        // not click; only the tap did.
        Assert.Equal(1, clicks);

        // The Lua side adds a row; the list makes it once the last row comes into view.
        rows[6.0] = new Hashtable();
        Drag(scroll, 50);
        // At 550 the last row is still out of view, so the new row 6 is not made yet; at 600 row 5
        // shows and row 6 is made.
        Assert.Equal(5, list.transform.childCount);
        Drag(scroll, 50);
        Assert.Equal("00111", shown());
        Assert.Equal(6, list.transform.childCount);

        // More than 100 past the bottom (760) calls Lua once, until the view is back at the bottom.
        Drag(scroll, 200);
        // 600 + 200 = 800, only 40 past the bottom, so there is no call; 900 and then 950 are past
        // 100, but Lua is called only once.
        Assert.Equal(0, Count("list end"));
        Drag(scroll, 100);
        Drag(scroll, 50);
        Assert.Equal(1, Count("list end"));
        Drag(scroll, -190);
        Drag(scroll, 200);
        // -190 brings the view back to 760, the bottom, which re-arms the call; +200 reaches 960
        // and calls Lua a second time.
        Assert.Equal(2, Count("list end"));

        scroll.ClearChildList();
        Drag(scroll, -960);
        // After ClearChildList the list stops updating its rows, so the flags stay as the far drag
        // left them and the rows at the top are not shown again.
        Assert.Equal("00001", shown());
    }

    [Fact]
    public void ChatListTogglesItsRowsAndPollsTheLuaSide()
    {
        Open();
        UIScrollRect1 scroll = W<UIScrollRect1>("chat");
        UIChatList chat = W<UIChatList>("chat/list");
        GameObject text = W<Text>("chat/list/1/Text").gameObject;
        var table = new Hashtable();
        for (int i = 1; i <= 2; i++)
            table[(double)i] = new Hashtable { { "ChildTrans", W<RectTransform>("chat/list/" + i) }, { "fHeigth", 200.0 } };
        UIChatList.SetValue(10);
        UIChatList.SetTable(table);
        Assert.True(text.activeSelf);
        // Setting the table shows row 2 and turns on Lua's view mode, each once.
        Assert.Equal(new[] { 1, 1 }, new[] { Count("row 2 true"), Count("mode true") });

        Drag(scroll, 500);
        // At 500, row 1's text is hidden, and row 2 and the view mode are shown again.
        Assert.False(text.activeSelf);
        Assert.Equal(new[] { 2, 2 }, new[] { Count("row 2 true"), Count("mode true") });
        Drag(scroll, 150);
        Assert.Equal(1, Count("mode false"));
        // At 650 the view mode turns off and row 2 is hidden; dragging back by 650 shows row 1's
        // text again.
        Assert.Equal(1, Count("row 2 false"));
        Drag(scroll, -650);
        Assert.True(text.activeSelf);

        chat.StartInvoke();
        chat.StartInvoke();
        Host.RunSeconds(1f);
        // Two StartInvoke calls and one second give three ReciveChat calls; after CancelInvoke
        // there are no more.
        Assert.Equal(3, Count("recive"));
        chat.CancelInvoke();
        Host.RunSeconds(1f);
        Assert.Equal(3, Count("recive"));
    }

    [Fact]
    public void ChildrenMoveToTheirNewParentAndBackToTheirPlaces()
    {
        Open();
        UIChildChangeCtr ctr = W<UIChildChangeCtr>("move");
        UIChildChangeParent group = W<UIChildChangeParent>("move/group");
        Transform a = W<Transform>("move/group/a"), b = W<Transform>("move/group/b"), top = W<Transform>("move/top");
        group.ChildData.Add(new UIChildChangeParent.ChangeData { NowParent = top, ChildTrans = { a, b } });
        // A ResumeParent before any change leaves a and b under group, so StartChangeParent still
        // moves both to top.
        ctr.ResumeParent();
        ctr.StartChangeParent();
        Assert.True(a.parent == top && b.parent == top);
        a.localPosition = b.localPosition = Vector3.zero;
        ctr.ResumeParent();
        Assert.True(a.parent == group.transform && b.parent == group.transform);
        Assert.Equal(new Vector3(10, 20, 0), a.localPosition);
        // ResumeParent returns the children to group and to their first local positions, even
        // after those positions were zeroed.
        Assert.Equal(new Vector3(30, 40, 0), b.localPosition);
    }

    [Fact]
    public void DepthSetsTheEffectLayerAndOrderAgainOnRefresh()
    {
        Open();
        // One frame runs first, so both components have applied their starting depth.
        Host.Step();
        UIdepth fx = W<UIdepth>("fx");
        meshdepth mesh = W<meshdepth>("mesh");
        Canvas canvas = fx.GetComponent<Canvas>();
        Renderer[] renders = { mesh.GetComponent<Renderer>(), W<Renderer>("mesh/child") };
        Assert.True(canvas.overrideSorting);
        Assert.Equal("UIEffect 5", canvas.sortingLayerName + " " + canvas.sortingOrder);
        Assert.All(renders, r => Assert.Equal("UIEffect 3", r.sortingLayerName + " " + r.sortingOrder));
        fx.order = 7;
        mesh.order = 4;
        Host.Step();
        // Changing order alone does nothing until bRefresh is set.
        Assert.Equal(5, canvas.sortingOrder);
        fx.bRefresh = mesh.bRefresh = true;
        Host.Step();
        Assert.Equal(7, canvas.sortingOrder);
        Assert.All(renders, r => Assert.Equal(4, r.sortingOrder));
        // The refresh applies the new orders to the canvas and to every renderer, child included,
        // and then clears both flags.
        Assert.False(fx.bRefresh || mesh.bRefresh);
    }

    [Fact]
    public void EffectsCycleOnceTheDelayHasPassed()
    {
        Open();
        Host.Step();
        Transform fx = W<Transform>("effect");
        Func<int, bool> lit = i => fx.GetChild(i).gameObject.activeSelf;
        GameObject anima = W<Transform>("cover/CoverObj").gameObject, still = W<Transform>("cover/CoverObj_1").gameObject;
        Assert.True(!lit(0) && !lit(3) && still.activeSelf && !anima.activeSelf);

        // Both start a pass once 100 s (their delay) have passed.
        Host.RunSeconds(100f - Time.time);
        Assert.True(!lit(0) && still.activeSelf);
        TestGame.RunUntil(() => lit(0), 10);
        // The first effect lights between 103 s and 104.1 s, with the others off.
        Assert.InRange(Time.time, 103f, 104.1f);
        Assert.True(!lit(1) && !lit(2) && !lit(3));
        TestGame.RunUntil(() => anima.activeSelf, 10);
        Assert.InRange(Time.time, 105f, 110.1f);
        Assert.False(still.activeSelf);
        float swap = Time.time;
        TestGame.RunUntil(() => still.activeSelf, 3);
        // The animated cover replaces the still one within 105 s to 110.1 s and switches back
        // about 2 s later.
        Assert.InRange(Time.time - swap, 1.99f, 2.05f);
        Assert.False(anima.activeSelf);
        TestGame.RunUntil(() => lit(1), 30);
        // The cycle moves on to the second effect and turns off the first.
        Assert.False(lit(0));
    }

    [Fact]
    public void SoldiersPlayTheirAttackEveryOneToFourSeconds()
    {
        TestGame.Start();
        var atk = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("CityAtk"));
        Atkstandanima soldier = atk.GetComponentsInChildren<Atkstandanima>()[0];
        Animator anim = soldier.GetComponent<Animator>();
        // Index 4 of MathScr.AtkAnimaArray is the attack state this soldier plays.
        object attack = MathScr.AtkAnimaArray[4];
        soldier.StartOtherAnima();
        // StartOtherAnima plays the attack at once.
        Assert.Equal(attack, anim.playedState);
        for (int i = 0; i < 3; i++)
        {
            anim.Play(0);
            float t = Time.time;
            TestGame.RunUntil(() => attack.Equals(anim.playedState), 5);
            // After each reset to state 0, the attack comes back after 1 to 4 s, checked three
            // times.
            Assert.InRange(Time.time - t, 0.99f, 4.05f);
        }
        // Off screen it stays off and plays nothing.
        atk.SetActive(false);
        anim.Play(0);
        soldier.StartOtherAnima();
        Assert.False(soldier.gameObject.activeSelf);
        // Once the prefab is inactive, StartOtherAnima does not reactivate the soldier and plays
        // nothing.
        Assert.Equal(0, anim.playedState);
    }

    [Fact]
    public void SelServerTapsTurnReportingOnAtTheThirdAndOpenTheServerListAtTheSixth()
    {
        // Test mode must be on before the panel opens; the finally block puts both statics back
        // for later tests.
        AppConst.bTestMode = true;
        try
        {
            Open();
            UIButton sel = W<UIButton>("sel");
            Func<SelServerUI> list = () => Util.Get<SelServerUI>(GameObject.FindWithTag("GUIRoot"), "Canvas1/GuiCamera1/ServerList(Clone)");
            for (int i = 1; i <= 5; i++)
            {
                Tap(sel);
                // Reporting to the server stays off for the first two taps and turns on from the
                // third.
                Assert.Equal(i >= 3, AppConst.bPostInfoToServer);
            }
            Assert.Null(list());
            Tap(sel);
            Assert.True(list().gameObject.activeSelf);
            // The sixth tap creates the active server list as the last child of its parent, the
            // one drawn on top.
            Assert.Equal(list().transform.parent.childCount - 1, list().transform.GetSiblingIndex());
        }
        finally
        {
            AppConst.bTestMode = AppConst.bPostInfoToServer = false;
        }
    }
}
