/*
 * Opens a data-bound UI panel the way the Lua side does, feeds it Lua tables through the global
 * panel_data, and checks the widgets under it and the lines the Lua callbacks print. Open starts
 * the game and loads the Lua callbacks. It then asks PanelManager for the prefab and steps the
 * game until the callback has delivered it. Last, it instantiates the prefab and stores the copy
 * in the static Root, which C and G search by path. Data assigns panel_data and calls UpdateData.
 * Successive Data calls in one test therefore build on each other, and a key left out keeps what
 * an earlier call set.
 */
using System.IO;
using LuaFramework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;
using static TestGame;

public class BindingTests
{
    // The Lua side: the panel's table and the global callbacks the widgets name.
    const string Lua = @"panel_bind = {}
function panel_bind.on_a() print('group a shown') end
function on_b() print('group b shown') end
function panel_bind.on_tab(panel, btn, p) print('tab ' .. p) end
function panel_bind.on_shop() print('shop opened') end
function panel_bind.on_locked() print('locked') end
function panel_bind.on_buy(...) print('buy ' .. table.concat({...}, ',')) end
function on_use(...) print('use ' .. select('#', ...)) end
function cd_done() print('cd done') end";

    /// <summary>
    /// Each Open overwrites this. Every C, G and Click lookup goes to the panel opened most
    /// recently.
    /// </summary>
    static GameObject Root;
    /// <summary>
    /// Paths are slash-separated and relative to Root. Where several rows share a name, the tests
    /// treat "list/row" as the first row (r1) and reach the later rows through GetChild.
    /// </summary>
    static T C<T>(string path) where T : Component { return Root.transform.Find(path).GetComponent<T>(); }
    static GameObject G(string path) { return Root.transform.Find(path).gameObject; }
    /// <summary>
    /// Half a second of game time passes before each click, so consecutive clicks are spaced apart.
    /// The click goes through OnPointerClick, which in the Button stub invokes onClick only while
    /// the button is active and interactable.
    /// </summary>
    static void Click(string path) { Host.RunSeconds(0.5f); C<Button>(path).OnPointerClick(new PointerEventData()); }

    // The panel as the Lua side opens it: the prefab from the database through PanelManager, copied
    // and named after the panel; then its data, as panel_data.
    static UIAttrBindParent Open()
    {
        TestGame.Start();
        // The callbacks the widgets name must exist in Lua before the panel is bound and clicked,
        // so they are loaded right after start.
        State.DoString(Lua);
        GameObject pre = null;
        Mgr<PanelManager>("PanelManager").CreateOtherObj("panel_bind", p => pre = p);
        // The prefab may be handed back only on a later frame, so the game is stepped until the
        // callback has set pre.
        TestGame.RunUntil(() => pre != null);
        Root = Object.Instantiate(pre);
        // The copy is renamed to the panel's name, which matches the Lua table panel_bind and
        // appears in the missing-key log line.
        Root.name = "panel_bind";
        return Root.GetComponent<UIAttrBindParent>();
    }

    /// <summary>
    /// A key missing from the table leaves its widget as before. The second half of
    /// PanelRoutesItsDataByKey relies on this when title is left out and still reads Hi.
    /// </summary>
    static void Data(UIAttrBindParent panel, string table)
    {
        State.DoString("panel_data = " + table);
        panel.UpdateData();
    }

    [Fact]
    public void PanelRoutesItsDataByKey()
    {
        var p = Open();
        // One table reaches several widget kinds. title fills both the title and name Text
        // widgets. nokey has no widget and is only logged. button_group_init selects tab 2.
        // show_group shows group a and runs its callback. lock disables shop, and the unknown key
        // gone is logged.
        Data(p, "{ title = 'Hi', nokey = 1, button_group_init = { tabs = 2 }, show_group = { 'a' }, lock = { shop = true, gone = true } }");
        Assert.Equal("Hi", C<Text>("title").text);
        Assert.True(G("title").activeSelf);
        Assert.Equal("Hi", C<Text>("name").text);
        // The row's own title sits under list, so the panel-level title key does not reach it; it
        // stays empty until list data arrives.
        Assert.Equal("", C<Text>("list/row/title").text);
        Assert.True(TestGame.Logged("panel_bind not contains key nokey"));
        Assert.True(G("tab2/sel").activeSelf);
        Assert.False(G("tab1/sel").activeSelf);
        Assert.True(G("ga").activeSelf && TestGame.Logged("group a shown"));
        Assert.False(G("gb").activeSelf);
        Assert.False(C<Button>("shop").enabled);
        Assert.True(TestGame.Logged("lock button not find gone"));

        // show_group now names only b, so a is hidden again. Because title is absent, the earlier
        // Hi is kept.
        Data(p, "{ show_group = { 'b' }, list = { { title = 'row' } } }");
        Assert.True(G("gb").activeSelf && TestGame.Logged("group b shown"));
        Assert.False(G("ga").activeSelf);
        Assert.Equal("row", C<Text>("list/row/title").text);
        Assert.Equal("Hi", C<Text>("title").text);
    }

    [Fact]
    public void PictureWidgetsLoadTintAndFallBack()
    {
        var p = Open();
        // Gives web4 a real file in a fresh folder, while web3 names a file that does not exist.
        string web = Path.Combine(TestGame.NewFolder(), "web.png");
        File.WriteAllBytes(web, new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 13, 0, 0, 0, 0, 0, 0, 0, 4, 0, 0, 0, 4 });
        // icon names a sprite by itself. hero, web3 and web4 give an ab with a pic, fill sets a
        // fill amount, and fx names an effect to place under fx.
        Data(p, "{ icon = 'icon_gold', hero = { ab = 'bindpic', pic = 'pic_1' }, fill = 0.5, fx = { ab = 'effect_ui', effect = 'effect_click' },"
            + " web3 = { ab = 'bindpic', pic = 'file:///none/web.png' }, web4 = { ab = 'bindpic', pic = 'file://" + web + "' } }");
        // The file pictures and the effect arrive over several frames, so the game runs until both
        // images are enabled and fx has its one child.
        TestGame.RunUntil(() => C<Image>("web3").enabled && C<Image>("web4").enabled && G("fx").transform.childCount == 1);
        Assert.Equal("icon_gold", C<Image>("icon").sprite.name);
        Assert.Equal("pic_1", C<Image>("hero").sprite.name);
        Assert.True(C<Image>("hero").enabled);
        // The missing file falls back to the sprite named default instead of leaving the image
        // empty.
        Assert.Equal("default", C<Image>("web3").sprite.name);
        Assert.Equal(4, C<Image>("web4").sprite.texture.width);
        Assert.Equal(0.5f, C<Image>("fill").fillAmount);
        Assert.Equal("effect_click", G("fx").transform.GetChild(0).name);

        // A table holding only color tints the image and keeps its sprite and enabled state. For
        // icon, the missing a is taken as 1, and its child sub gets the same colour.
        Data(p, "{ icon = { color = { r = 1, g = 0, b = 0 } }, hero = { color = { r = 0, g = 1, b = 0, a = 1 } } }");
        Assert.Equal(new Color(1, 0, 0, 1), C<Image>("icon").color);
        Assert.Equal(new Color(1, 0, 0, 1), C<Image>("icon/sub").color);
        Assert.Equal(new Color(0, 1, 0, 1), C<Image>("hero").color);
        Assert.True(C<Image>("hero").enabled);
        // With image and color given together, the colour is still applied: blue, with alpha 1.
        Data(p, "{ icon = { image = 'icon_gold', color = { r = 0, g = 0, b = 1 } } }");
        Assert.Equal(new Color(0, 0, 1, 1), C<Image>("icon").color);
    }

    [Fact]
    public void ListRowsAskForTheirDataAndHideWhenDropped()
    {
        var p = Open();
        // An empty list must hide the row, and the delete path must not log its
        // UIBindListChild_Text.Delete line.
        Data(p, "{ list = { } }");
        Assert.False(G("list/row").activeSelf || TestGame.Logged("at UIBindListChild_Text.Delete"));
        // The top-level on, tip and state drive the panel's own widgets. Each of the three list
        // entries gives a row, and the first row's own on, tip and state apply inside that row
        // only.
        Data(p, "{ on = true, tip = true, state = 'shut', list = { { title = 'r1', on = true, tip = false, state = 'open',"
            + " num = { name = 'n1', max = 10, id = 1, cur_val = 4, init_val = 2, btn_change = 1 },"
            + " act = { state = 'buy', text = 'Buy', param1 = 1, param2 = 2, param3 = 3, param4 = 4, param5 = 5, param6 = 6, param7 = 7, param8 = 8 } },"
            + " { title = 'r2', act = { state = 'use' } }, { title = 'r3' } } }");
        Assert.True(C<Toggle>("on").isOn && G("tip").activeSelf);
        Assert.True(G("state/shut").activeSelf);
        Assert.False(G("state/open").activeSelf);
        Transform list = G("list").transform;
        // One child per list entry.
        Assert.Equal(3, list.childCount);
        Assert.Equal("r2", list.GetChild(1).Find("title").GetComponent<Text>().text);
        Assert.True(C<Toggle>("list/row/on").isOn);
        Assert.False(G("list/row/tip").activeSelf);
        Assert.True(G("list/row/state/open").activeSelf);
        Assert.False(G("list/row/state/shut").activeSelf);

        // The number picker: shown value cur_val, lowest init_val, buttons by btn_change.
        Assert.Equal("4", C<InputField>("list/row/n1/InputField").text);
        // Starting at cur_val 4 with init_val 2 as the lowest, three Sub clicks give 2, not 1: the
        // value stops at init_val.
        for (int i = 0; i < 3; i++)
            Click("list/row/n1/Sub");
        Assert.Equal("2", C<InputField>("list/row/n1/InputField").text);

        // The group of the state shows, and its button calls back with the eight parameters.
        Assert.True(G("list/row/act/buy").activeSelf);
        // Row one's act state is buy, so only the buy group shows and use stays hidden.
        Assert.False(G("list/row/act/use").activeSelf);
        Assert.Equal("Buy", C<Text>("list/row/act/buy/Text").text);
        Click("list/row/act/buy");
        // param1 to param8 reach panel_bind.on_buy in order.
        Assert.True(TestGame.Logged("buy 1,2,3,4,5,6,7,8"));
        // The second row gave only state = 'use', yet on_use still gets eight arguments, as
        // select('#') prints 8.
        list.GetChild(1).Find("act/use").GetComponent<Button>().OnPointerClick(new PointerEventData());
        Assert.True(TestGame.Logged("use 8"));

        // Bound from the script with three arguments, the third no number: the row still asks its list.
        G("list/row/act").SendMessage("Bind", new object[] { list, list.GetChild(0), "x" });
        // With the non-number third argument, the log line reports the row index as -1.
        Assert.True(TestGame.Logged("list row -1 not contains key act"));

        // After the list shrinks to one entry, rows two and three are expected to remain as
        // children but be hidden.
        Data(p, "{ list = { { title = 'r1' } } }");
        Assert.True(list.GetChild(0).gameObject.activeSelf);
        Assert.False(list.GetChild(1).gameObject.activeSelf || list.GetChild(2).gameObject.activeSelf);
    }

    [Fact]
    public void TimedWidgetsCountDownAndCallBackOnce()
    {
        var p = Open();
        // All times are server milliseconds from now: the cd ends 3000 ahead, left 2000 ahead and
        // the bar 10000 ahead.
        long now = Gm.GetCurServerTime();
        string bar = "type = 3, id = 7, startTm = " + now + ", endTm = " + (now + 10000) + ", freeTime = 0, unionId = 0, canHelp = false,"
            + " helpText = 'help', freeText = 'free', speedupText = 'speed', desc = 'wall', ab = 'bindpic', pic = 'pic_1'";
        Data(p, "{ list = { { cd = { startTm = " + now + ", endTm = " + (now + 3000) + " }, bar = { " + bar + " } }, { bar = { x = 1 } } },"
            + " left = " + (now + 2000) + " }");
        // 3000 ms remaining shows as 00:00:03 in hours:minutes:seconds.
        Assert.Equal("00:00:03", C<Text>("list/row/cd/time").text);
        Assert.Equal(1 / 3f, C<Image>("list/row/cd/fill").fillAmount, 3);
        Assert.Equal("00:00:02", C<Text>("left").text);
        Assert.Equal("wall", C<Text>("list/row/bar/desc").text);
        Assert.Equal("00:00:10", C<Text>("list/row/bar/time").text);
        // With freeTime 0, unionId 0 and canHelp false, only the speedup button shows.
        Assert.True(G("list/row/bar/speedup").activeSelf);
        Assert.False(G("list/row/bar/free").activeSelf || G("list/row/bar/help").activeSelf);
        // The second row's bar has only x, with no type or times, so the bar is hidden.
        Assert.False(G("list").transform.GetChild(1).Find("bar").gameObject.activeSelf);

        // A bar given only the job's type and id copies the bar set for it.
        Data(p, "{ bar = { prog_type = 3, id = 7 } }");
        Assert.Equal("wall", C<Text>("bar/desc").text);
        // The row's bar icon still shows pic_1 from the first call.
        Assert.Equal("pic_1", C<Image>("list/row/bar/icon").sprite.name);

        // Five seconds pass the end of both the cd (3 s) and left (2 s). cd_done must run once,
        // not every frame after, the cd fill reaches 1, left clears to empty, and the bar's 10 s
        // drops to 5.
        Host.RunSeconds(5);
        Assert.Single(Host.Log, line => line.Contains("cd done"));
        Assert.Equal(1f, C<Image>("list/row/cd/fill").fillAmount);
        Assert.Equal("", C<Text>("left").text);
        Assert.Equal("00:00:05", C<Text>("list/row/bar/time").text);
    }

    [Fact]
    public void ButtonsClickThroughThePanelAndLock()
    {
        var p = Open();
        // The sound key names coin, which the game does not find, so clicking shop logs "no sound
        // coin" next to the callback.
        Data(p, "{ shop_sound = { down = 'coin' } }");
        Click("tab1");
        Assert.True(TestGame.Logged("tab 1") && G("tab1/sel").activeSelf);
        Assert.False(G("tab2/sel").activeSelf);
        // CallBtnListen reaches the same callback as a pointer click. The selection is exclusive,
        // and tab 1's callback has still run only once.
        C<UIAutoBind_Button>("tab2").CallBtnListen();
        Assert.True(TestGame.Logged("tab 2") && G("tab2/sel").activeSelf);
        Assert.False(G("tab1/sel").activeSelf);
        Assert.Single(Host.Log, line => line.Contains("tab 1"));
        Click("shop");
        Assert.True(TestGame.Logged("shop opened") && TestGame.Logged("no sound coin"));

        // Locked: grey, its lock pictures shown, and clickable (to lockfun) only when lock_clickable.
        Data(p, "{ lock = { shop = true } }");
        var shop = C<UIAutoBind_Button>("shop");
        Assert.Equal(Color.grey, C<Image>("shop").color);
        Assert.True(G("shop/lock").activeSelf);
        // Locking swaps in LockPic and sizes the picture to 10 by 10.
        Assert.Same(shop.LockPic, C<Image>("shop/pic").sprite);
        Assert.Equal(new Vector2(10, 10), C<RectTransform>("shop/pic").sizeDelta);
        // Without lock_clickable, a click on the locked button does not reach on_locked.
        Click("shop");
        Assert.False(TestGame.Logged("locked"));
        shop.lock_clickable = true;
        // lock_clickable takes effect on the next UpdateData. panel_data still has lock.shop true
        // from before, so the button is locked again, now clickable.
        p.UpdateData();
        Click("shop");
        Assert.True(TestGame.Logged("locked"));

        // Unlocking restores white, the normal picture and the enabled button.
        Data(p, "{ lock = { shop = false } }");
        Assert.Equal(Color.white, C<Image>("shop").color);
        Assert.False(G("shop/lock").activeSelf);
        Assert.Same(shop.NormalPic, C<Image>("shop/pic").sprite);
        Assert.True(C<Button>("shop").enabled);
    }
}
