/*
 * Enters the city on a copied database with Lua functions that only print their name and
 * arguments, so the log shows which callbacks the city reaches. Enter follows the game's own
 * order: first loading, world state, then the build table taken from Lua and handed to
 * CityManager, then preCreateCity. It steps the game until the name boards of positions 1 and 2
 * are set. Map and mapGuide reach into the city canvas and the map guide. Most checks step time
 * with Host, since the city spreads its work over frames and timers.
 */
using System.Collections;
using System.IO;
using System.Linq;
using LuaFramework;
using UnityEngine;
using UnityStandIn;
using Xunit;
using static TestGame;

public class CityTests
{
    /// <summary>
    /// Builds keyed by id: 11 at position 1 is type 10, level 5, status 3; 12 at position 2 is type
    /// 7, level 2, status 1. getbuildSize answers the strings 120 and 90, which the test expects
    /// back as the building size.
    /// </summary>
    const string Lua = @"
audio = {}
function audio.playcitybackmusic(n) print('backmusic ' .. n) end
function audio.playcityscenesound(n) print('scenesound ' .. n) end
function audio.playsound(s) print('sound ' .. s) end
function audio.play(s) print('play ' .. s) end
buildview = {} function buildview.ClickBuild(o) print('ClickBuild') end
function getbuildSize(k) return '120', '90' end
function setBuildboard(p) print('setBuildboard ' .. p) end
function build_click_effects(n) print('effects ' .. n) end
function click_build_ef(id) print('repair ' .. id) end
function click_build_box() print('box') end
function harvest_res(id) print('harvest ' .. id) end
function showbarrackinfo() print('barrack') end
ui_anima = {} function ui_anima.showcollectitemanima() print('collect') end
panel_buildinfo = {} function panel_buildinfo.Disable() print('buildinfo off') end
panel_gonggao = {} function panel_gonggao.InitData() print('gonggao') end
builds = { [11] = { pos = 1, id = 11, build_status = 3, build_type = 10, level = 5, cdtime = 0, bonus = 0, chest = 0 },
           [12] = { pos = 2, id = 12, build_status = 1, build_type = 7, level = 2, cdtime = 0, bonus = 0, chest = 0 } }
";

    // Starts the game on a device that has started before (its database copied), and builds the
    // city as the Lua side does: guide root, city canvas, build data, city.
    static CityManager Enter()
    {
        string dir = TestGame.NewFolder();
        File.Copy(Path.Combine(Root, "Assets/StreamingAssets/DataFile.db"), Path.Combine(dir, "DataFile.db"));
        TestGame.Start(dir, ("load_first", Lua));
        var city = Mgr<CityManager>("CityManager");
        Gm.LoadingFirst(new Hashtable());
        Gm.SetWorldActive(true, true, true, true);
        // The Lua table arrives as a Hashtable whose numeric keys are doubles, which is why 11.0
        // is used later to look up id 11.
        city.SetBuildHash((Hashtable)State["builds"]);
        Gm.preCreateCity();
        // The setBuildboard prints for 1 and 2 mark that both positions have been set.
        TestGame.RunUntil(() => TestGame.Logged("setBuildboard 1") && TestGame.Logged("setBuildboard 2"));
        return city;
    }

    static NoviceGuideCtr mapGuide() { return Mgr<MapManager>("MapManager").GuideScr; }
    static Transform Map(string path) { return Util.Get<Transform>(Gm.GUIRoot, "Canvas/ScrollView/Viewport/Content/Map/" + path); }

    [Fact]
    public void BuildingsAreSetFromTheBuildData()
    {
        var city = Enter();
        // Lookups are by position, not id: GetRoot(1) holds id 11.
        RootData b1 = city.GetRoot(1), b2 = city.GetRoot(2);
        // b1's picture sits in DataList[1] and b2's in DataList[0]. Both names follow the build
        // type and end in _1, even though the levels are 5 and 2.
        Assert.Equal("build_10_1", b1.DataList[1].BuildPic.sprite.name);
        Assert.Equal("build_7_1", b2.DataList[0].BuildPic.sprite.name);
        Assert.Equal(new Vector2(120, 90), b1.DataList[0].BuildRect.sizeDelta);
        // Status 3 shows the up marker and this position's building animation; status 1 shows
        // neither.
        Assert.True(b1.transform.Find("up").gameObject.activeSelf && Map("Anima/buildanima/1").gameObject.activeSelf);
        Assert.False(b2.transform.Find("up").gameObject.activeSelf);
        // GetBuildLV gives 5 for type 10 and 0 for an absent type. CanBuildLVUp for type 7 (level
        // 2) gives 0 with 3 and -1 with 2. IsExitBuild gives position 2 for type 7 but -1 for type
        // 10, whose status is 3.
        Assert.Equal(new[] { 5, 0, 2, -1, 2, -1 }, new[] { city.GetBuildLV(10), city.GetBuildLV(3), city.CanBuildLVUp(7, 3),
            city.CanBuildLVUp(7, 2), city.IsExitBuild(7), city.IsExitBuild(10) });
        // Position 99 has no building, yet it is not reported empty either.
        Assert.False(city.IsPosEmpty(1) || city.IsPosEmpty(99));
        Assert.Null(city.GetRoot(99));

        // A refresh sets one building a frame and reuses the name boards.
        int n = Count("setBuildboard");
        city.RefreshBuild();
        Host.Step();
        Assert.Equal(n + 1, Count("setBuildboard"));
        Host.Step();
        Assert.Equal(n + 2, Count("setBuildboard"));
        Host.RunSeconds(0.5f);
        Assert.Equal(2, city.boardTxtParent.childCount);

        // Type 10 reports its level; above 9 the guide's checks stop.
        Hashtable main = (Hashtable)city.GetBuildHash()[11.0];
        main["level"] = 10.0;
        main["build_status"] = 1.0;
        mapGuide().SetValueToGuideGame(true, true);
        AppConst.bUseVelroZoSDK = true;
        // The SDK flag is switched on only for this call and reset in finally, so other tests do
        // not start reporting levels.
        try { city.RefreshBuildByID(11); }
        finally { AppConst.bUseVelroZoSDK = false; }
        Assert.Contains(AndroidBridge.Calls, c => c.Method == "setLevel" && (int)c.Args[0] == 10);
        Assert.False(mapGuide().IsInvoking("checkui"));
        // build_status 1 hides the up marker again.
        Assert.False(b1.transform.Find("up").gameObject.activeSelf);

        city.RemoveBuild(2);
        Assert.True(city.IsPosEmpty(2));
        // Removing position 2 marks it empty and clears its picture.
        Assert.Null(b2.DataList[0].BuildPic.sprite);
        city.ViewBuild(0, 2);
        // Type 0 hides the building rect; type 7 shows it again one frame later, with its picture.
        Assert.False(b2.DataList[0].BuildRect.gameObject.activeSelf);
        city.ViewBuild(7, 2);
        Host.Step();
        Assert.True(b2.DataList[0].BuildRect.gameObject.activeSelf);
        Assert.Equal("build_7_1", b2.DataList[0].BuildPic.sprite.name);

        city.SetBuildHash(null);
        city.RefreshBuildByID(11);
        // A null build table is logged, and the test goes on without an exception.
        Assert.True(TestGame.Logged("BuildHash is null!!!"));
    }

    [Fact]
    public void BuildAnimationsBelongToTheirOwnPosition()
    {
        var city = Enter();
        city.AddBuildAnima(2);
        // Each call adds a child under DownBuild, so two calls for position 2 give two.
        city.AddBuildAnima(2);
        Transform up2 = city.GetRoot(2).transform.Find("up"), down = Map("DownBuild");
        Assert.Equal(2, down.childCount);
        BuilderAnima upAnima = down.GetChild(1).GetComponent<BuilderAnima>();
        // The second animation is expected at y -27 and on animation 1.
        Assert.Equal(new[] { -27f, 1 }, new[] { upAnima.vPosArray[0].y, upAnima.nCurAnima[0] });

        city.RemoveBuildAnima(1);
        // Removing position 1 hides only its own up marker, and a level-up effect copy is left
        // under Anima.
        Assert.False(city.GetRoot(1).transform.Find("up").gameObject.activeSelf);
        Assert.True(up2.gameObject.activeSelf);
        Assert.NotNull(Map("Anima/Building level up(Clone)"));
        city.RemoveAllBuildAnima();
        Assert.False(up2.gameObject.activeSelf);
        // Removal finishes within 1.1 s, when DownBuild has no children left.
        Host.RunSeconds(1.1f);
        Assert.Equal(0, down.childCount);

        city.AddBuildAnima(99);
        // An unknown position is logged instead of added.
        Assert.True(TestGame.Logged("root99 Is Null!!"));
    }

    [Fact]
    public void EnteringAndLeavingTheCity()
    {
        var city = Enter();
        Transform anima = Map("Anima"), walker = Map("Anima/walkman0");
        Gm.CreateCity();
        // The city is ready only some frames after CreateCity, so the game runs until the flag and
        // Anima are both on.
        TestGame.RunUntil(() => city.IsCreateCity && anima.gameObject.activeSelf);
        Assert.True(TestGame.Logged("backmusic 1") && Map("Build").gameObject.activeSelf);
        TestGame.RunUntil(() => TestGame.Logged("scenesound"), 12);

        // Animations off the camera's rectangle pause, and resume when back.
        SceneAnima walk = walker.GetComponent<SceneAnima>(), build = Map("DownBuild").GetChild(0).GetComponent<BuilderAnima>();
        // At x 5000 the walker is outside the camera's rectangle. After 0.3 s it is paused, while
        // the building animation, still in view, is not.
        walker.position = new Vector3(5000, 0, 0);
        Host.RunSeconds(0.3f);
        Assert.True(walk.IsPause() && !build.IsPause());
        walker.position = Vector3.zero;
        Host.RunSeconds(0.3f);
        Assert.False(walk.IsPause());
        city.StopAllAnima();
        // StopAllAnima hides Anima and pauses both animations whatever their place; StartAllAnima
        // undoes it within half a second.
        Assert.True(!anima.gameObject.activeSelf && walk.IsPause() && build.IsPause());
        city.StartAllAnima();
        Host.RunSeconds(0.5f);
        Assert.True(anima.gameObject.activeSelf && !walk.IsPause() && !build.IsPause());

        city.HideBuild();
        city.ShowNameTitle(false);
        Assert.False(Map("Build").gameObject.activeSelf || city.boardTxtParent.gameObject.activeSelf);
        city.ExitCity();
        Assert.False(Gm.GUIRoot.transform.Find("Canvas").gameObject.activeSelf);
        int sounds = Count("scenesound"), boards = Count("setBuildboard");
        Host.RunSeconds(25);
        // After ExitCity, 25 seconds pass without a new scene sound.
        Assert.Equal(sounds, Count("scenesound"));

        // A later entry refreshes the buildings and shows them again.
        Gm.CreateCity();
        // Re-entry sets both boards again, which gives exactly two more setBuildboard prints.
        TestGame.RunUntil(() => Count("setBuildboard") == boards + 2 && Map("Build").gameObject.activeSelf);

        city.ReSetCity();
        Host.RunSeconds(1.1f);
        // ReSetCity clears all boards and building animations within 1.1 s.
        Assert.Equal(0, city.boardTxtParent.childCount);
        Assert.Equal(0, Map("DownBuild").childCount);
    }

    [Fact]
    public void FirstEntryAndRestartAfterTheIntro()
    {
        var city = Enter();
        city.FirstEnterCity();
        Assert.True(city.IsCreateCity && !city.bFirstEnterCity && city.GetMapRoot.gameObject.activeSelf);
        Assert.False(Util.Get<BoxCollider>(Gm.GUIRoot, "Canvas1/GuiCamera1/Cover").enabled);
        var intro = new GameObject("intro");
        // ReStart destroys the object passed to it by the next frame, which the Unity-style null
        // check on intro sees, and runs the notice's InitData.
        city.ReStart(intro);
        Host.Step();
        Assert.True(intro == null && TestGame.Logged("gonggao") && TestGame.Logged("NewBieAnimaEnd"));
    }

    [Fact]
    public void ClicksAndMapMoves()
    {
        var city = Enter();
        GameObject b1 = city.GetRoot(1).gameObject, b2 = city.GetRoot(2).gameObject;
        Transform board1 = city.boardTxtParent.Find("1"), board2 = city.boardTxtParent.Find("2");
        Host.RunSeconds(0.5f);
        city.BuildCallBack(b1);
        city.BuildCallBack(b2);
        // Two clicks close together: only the first reaches ClickBuild and raises b1's board, and
        // b2's board stays put.
        Assert.Equal(1, Count("ClickBuild"));
        Assert.True(board1.parent == city.ShowTxtParent && board2.parent == city.boardTxtParent);
        Host.RunSeconds(0.5f);
        city.BuildCallBack(b2);
        // Half a second later the click on b2 counts: b1's board returns, b2's rises, and position
        // 2's click effects run.
        Assert.True(board1.parent == city.boardTxtParent && board2.parent == city.ShowTxtParent && TestGame.Logged("effects 2"));
        city.HideShowChild();
        Assert.Equal(city.boardTxtParent, board2.parent);

        var view = Util.Get<ScrollViewCityMap>(Gm.GUIRoot, "Canvas/ScrollView");
        Vector2 centre = new Vector2(640, 360);
        city.MapAutoMove(b1);
        Host.RunSeconds(0.5f);
        // MapAutoMove zooms to 1.2 and clears bCheckOut; ResumeScale returns to 1 and sets it
        // again.
        Assert.True(view.content.localScale.x == 1.2f && !view.bCheckOut);
        city.ResumeScale(b1);
        Host.RunSeconds(0.5f);
        Assert.True(view.content.localScale.x == 1f && view.bCheckOut);
        Assert.Equal(new Vector3(1748, -824, 0), view.ConvertScreenToTilePoint(centre));
        city.MapAutoBack(b2);
        Host.RunSeconds(1.1f);
        // Centring on b2 moves the centre tile by (600, -400) from b1's (1748, -824) to (2348,
        // -1224).
        Assert.Equal(new Vector3(2348, -1224, 0), view.ConvertScreenToTilePoint(centre));
        // Moving to b1's local position lands on the same tile as centring on b1.
        city.SetAutoMove(b1.transform.localPosition);
        Host.RunSeconds(1.1f);
        Assert.Equal(new Vector3(1748, -824, 0), view.ConvertScreenToTilePoint(centre));
        // MoveToBuild returns false for a position without a building. For 2 it moves the map
        // there and shows the guide finger.
        Assert.False(city.MoveToBuild(99));
        Assert.True(city.MoveToBuild(2));
        Host.RunSeconds(0.5f);
        Assert.Equal(new Vector3(2348, -1224, 0), view.ConvertScreenToTilePoint(centre));
        Assert.True(mapGuide().transform.Find("GuideCover/FingerBuildObj").gameObject.activeSelf);

        bool loaded = false;
        // The sprite lands on a new child named Image0, and the callback runs within one frame.
        city.LoadImage("build", "build_7_1", "Image0", b2.transform, () => loaded = true);
        Host.Step();
        Assert.True(loaded && b2.transform.Find("Image0").GetComponent<UnityEngine.UI.Image>().sprite.name == "build_7_1");
        city.clickitem(b2);
        Assert.True(TestGame.Logged("collect"));
        // The memory report is expected to contain the MB unit, a line break and a MonoUsedSize
        // label.
        Assert.Contains("MB\nMonoUsedSize:", city.GetMemoryInfo());
    }

    [Fact]
    public void SceneSoundsPickOneToTheCount()
    {
        var city = Enter();
        Gm.CreateCity();
        city.SetSoundCount(3, 0);
        // One-second frames over 3000 s give many picks quickly. Only the later line restores the
        // step, so a failure in between leaves it at 1.
        Host.FrameStep = 1;
        Host.RunSeconds(3000);
        Host.FrameStep = 1f / 30;
        // Each line is grouped by what follows "scenesound ", which is 11 characters long, so the
        // key is the sound number.
        var picked = Host.Log.Where(l => l.StartsWith("scenesound ")).GroupBy(l => l.Substring(11)).OrderBy(g => g.Key);
        Assert.Equal(new[] { "1", "2", "3" }, picked.Select(g => g.Key));
        // Each of the three numbers is picked 150 to 250 times, so no sound is favoured far over
        // the others.
        Assert.All(picked, g => Assert.InRange(g.Count(), 150, 250));
        city.SetMusicCount(5);
        // After SetMusicCount(5), the current background music is still 1.
        Assert.Equal(1, city.GetBackMusic());
    }

    [Fact]
    public void TouchesReachTheCityByWhatTheyHit()
    {
        var city = Enter();
        city.FirstEnterCity();
        Camera cam = GameObject.FindWithTag("GuiCamera").GetComponent<Camera>();
        // Presses at the object's screen point, drags drag pixels to the right, releases there and
        // steps a frame. The first half second keeps touches apart.
        void Touch(string path, float drag)
        {
            Host.RunSeconds(0.5f);
            Vector3 p = cam.WorldToScreenPoint(Map(path).position);
            Host.MouseDown(p.x, p.y);
            Host.MouseDrag(p.x + drag, p.y);
            Host.MouseUp(p.x + drag, p.y);
            Host.Step();
        }
        Touch("Build/1", 100);
        Assert.Equal(1, Count("ClickBuild"));
        Touch("Build/1", 200);
        // A 100-pixel drag still counts as a click, but a 200-pixel drag does not, so ClickBuild
        // stays at 1.
        Assert.Equal(1, Count("ClickBuild"));
        Touch("panel_cityeffect/open/box", 0);
        Touch("panel_cityeffect/open/repair/7", 0);
        Touch("panel_cityeffect/open/soldier", 0);
        Touch("panel_cityeffect/open/3", 0);
        Touch("Ground", 0);
        // Each touch reaches the callback of the object it hit. The ground closes the build info
        // and plays the click sound.
        foreach (string s in new[] { "box", "repair 7", "barrack", "harvest 3", "buildinfo off", "play effect_click_spaceground" })
            Assert.True(TestGame.Logged(s), s);
    }
}
