/*
 * Exercises the march manager from C# and through its Lua binding, an unlock animation component,
 * and calls from C# into Lua functions and tables. Start runs the game with a load_first module
 * whose startload is empty, followed by any extra Lua, so each test can define its own modules and
 * call them with Util.CallMethod. Lua numbers come back to C# as doubles and Lua tables as
 * Hashtables, and the assertions compare with those types.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using LuaFramework;
using UnityEngine;
using UnityStandIn;
using Xunit;
using static TestGame;

public class MarchLuaTests
{
    static void Start(string lua = "")
    {
        // The extra chunk is appended to the same source as the load_first module.
        TestGame.Start(null, ("load_first", "load_first = {} function load_first.startload() end " + lua));
    }

    [Fact]
    public void MarchManagerServesTheWorldMap()
    {
        Start();
        var mm = Mgr<MarchManager>("MarchManager");
        var gm = Gm;
        Assert.Equal("NormalCtr", mm.GetAnimaCtr(AnimaType.Normal).name);
        Assert.Equal("SheildCtr", mm.GetAnimaCtr(AnimaType.Sheild).name);

        Transform cam = gm.GUIRoot.transform.FindChild("Canvas3/MapCamera");
        // The map camera moves to x 20, y 30 and keeps its own z.
        mm.ViewToMarchObj(10, 20, 30, 40, 1);
        Assert.Equal(new Vector3(20, 30, cam.position.z), cam.position);
        // Corner 0 lies left of and above the centre and corner 2 right of and below it; scale 2
        // doubles both offsets from the centre.
        Vector2[] r1 = mm.GetCameraRect(1), r2 = mm.GetCameraRect(2);
        Assert.True(r1[0].x < 20 && r1[0].y > 30 && r1[2].x > 20 && r1[2].y < 30);
        Assert.Equal((r1[0].x - 20) * 2, r2[0].x - 20, 3);
        Assert.Equal((r1[2].y - 30) * 2, r2[2].y - 30, 3);

        // With a system time of 1000000 and 2 s elapsed, the server time is near 1002000, so it
        // counts 1000 per second.
        gm.SetSystemTime(1000000, 0);
        gm.SetHash(new Hashtable { { "id", 42 } });
        Host.RunSeconds(2);
        Assert.InRange(mm.GetCurServerTime(), 1001990, 1002010);
        Assert.True(mm.IsMe(42));
        Assert.False(mm.IsMe(5));

        Transform root = gm.LineRoot;
        foreach (string name in new[] { "7", "8" })
            new GameObject(name).transform.SetParent(root);
        var hash = new Hashtable { { "7", 1 } };
        // The hash keys name the lines to keep: key "7" matches child 7.
        mm.SetHash(hash);
        mm.RefreshLine();
        // While bTest is false, RefreshLine and SetLineRootAct leave every line and the root
        // active.
        mm.SetLineRootAct(false);
        Assert.True(root.GetChild(1).gameObject.activeSelf && root.gameObject.activeSelf);
        mm.bTest = true;
        mm.RefreshLine();
        Assert.True(root.GetChild(0).gameObject.activeSelf);
        Assert.False(root.GetChild(1).gameObject.activeSelf);
        mm.SetLineRootAct(false);
        Assert.False(root.gameObject.activeSelf);
        gm.SetMarchRootAct(true);
        Assert.True(root.gameObject.activeSelf);
        mm.AddMarch(new WarMarchData());
        // ResetMarch empties the same Hashtable that was passed to SetHash.
        mm.ResetMarch();
        Assert.Empty(hash);
        mm.RefreshMarchData();
        Assert.False(root.GetChild(0).gameObject.activeSelf);

        var steps = new List<int>();
        IEnumerator Run() { steps.Add(1); yield return null; steps.Add(2); }
        mm.CreateCoroutine(Run());
        // A single host step runs the coroutine past its yield.
        Host.Step();
        Assert.Equal(new[] { 1, 2 }, steps);

        GameObject world = gm.WorldObj.gameObject;
        world.SetActive(true);
        // preCreateMap hides the world object; CreateMap shows it again and sets the game state to
        // 1.
        gm.preCreateMap();
        Assert.False(world.activeSelf);
        gm.CreateMap("world");
        TestGame.RunUntil(() => world.activeSelf);
        Assert.Equal(1, gm.nGameState);
    }

    // Start needs both animator controllers; Reset lets it run again.
    [Fact]
    public void MissingControllerLeavesThemUnsetUntilStartRunsAgain()
    {
        Start();
        // A fresh asset folder holds only the main scene and the NormalCtr controller.
        string assets = TestGame.NewFolder(), anim = Path.Combine(assets, "Resources", "UI", "Animator");
        Directory.CreateDirectory(anim);
        Directory.CreateDirectory(Path.Combine(assets, "Scenes"));
        File.Copy(Path.Combine(Host.AssetsPath, "Scenes", "Main.txt"), Path.Combine(assets, "Scenes", "Main.txt"));
        File.WriteAllText(Path.Combine(anim, "NormalCtr.txt"), "== NormalCtr @RuntimeAnimatorController");
        Host.Reset();
        Host.AssetsPath = assets;
        Host.LoadScene(Path.Combine(assets, "Scenes", "Main.txt"));
        Host.Step();
        var mm = Mgr<MarchManager>("MarchManager");
        Assert.NotNull(mm.GetWarMager());
        Assert.Null(mm.GetAnimaCtr(AnimaType.Normal));

        File.WriteAllText(Path.Combine(anim, "SheildCtr.txt"), "== SheildCtr @RuntimeAnimatorController");
        // Adding SheildCtr and sending Start again changes nothing until Reset has been called.
        mm.SendMessage("Start");
        Assert.Null(mm.GetAnimaCtr(AnimaType.Sheild));
        mm.Reset();
        mm.SendMessage("Start");
        Assert.Equal("SheildCtr", mm.GetAnimaCtr(AnimaType.Sheild).name);
    }

    /// <summary>
    /// run calls each bound method once and returns every getter's answer; errors runs six bad
    /// calls under pcall and keeps each message in order.
    /// </summary>
    const string MarchLua = @"march = {}
function march.run(m, hash, data, cor)
  m.bTest = true
  m:SetLineRootAct(false)
  m:ViewToMarchObj(2.9, 4, 6, 8, 1)
  m:SetHash(hash) m:AddMarch(data) m:ResetMarch() m:RefreshMarchData() m:RefreshLine() m:CreateCoroutine(cor) m:Reset()
  return m:GetWarMager(), m:GetMapManger(), m:GetImageMager(), m:GetKnife(), m:GetSmoke(), m:GetAnimaCtr(1),
    m:GetCameraRect(1), m:GetCurServerTime(), m:IsMe(42), m:GetMarchHash(), m.bTest, m.out
end
function march.errors(m, w, a, b)
  local r = {}
  for i, f in ipairs({ function() return LuaFramework.MarchManager.New() end, function() return m.GetKnife() end,
    function() return m.GetKnife(w) end, function() return m:IsMe(1) end, function() m.bTest = 1 end,
    function() return LuaFramework.MarchManager.bTest end }) do
    local ok, e = pcall(f)
    r[i] = e
  end
  return r[1], r[2], r[3], r[4], r[5], r[6], m == w, a == b, tostring(m)
end";

    // What the binding adds: its calls hand the arguments on and the answers back; bad calls
    // become Lua errors.
    [Fact]
    public void LuaDrivesTheMarchManagerAndBadCallsBecomeLuaErrors()
    {
        Start(MarchLua);
        var mm = Mgr<MarchManager>("MarchManager");
        // a and b are destroyed before Lua compares them, and the test expects a == b to be true.
        var a = new GameObject("a").AddComponent<MarchManager>();
        var b = new GameObject("b").AddComponent<MarchManager>();
        Object.Destroy(a.gameObject);
        Object.Destroy(b.gameObject);
        Host.Step();
        // The expected list pairs each bad call in errors with its message, followed by the two
        // comparisons and the tostring text.
        object[] r = Util.CallMethod("march", "errors", mm, Mgr<WarManager>("WarManager"), a, b);
        Assert.Equal(new object[] {
            "LuaFramework.MarchManager class does not have a constructor function",
            "no overload for method takes '0' arguments",
            "bad argument #1 (MarchManager expected, got WarManager)",
            "Object reference not set to an instance of an object.",
            "bad argument #2 (boolean expected, got number)",
            "attempt to index bTest on a nil value",
            false, true, "Main (LuaFramework.MarchManager)" }, r);

        Gm.SetHash(new Hashtable { { "id", 42 } });
        var hash = new Hashtable { { "7", 1 } };
        bool ran = false;
        IEnumerator Run() { ran = true; yield break; }
        r = Util.CallMethod("march", "run", mm, hash, new WarMarchData(), Run());
        Assert.Same(Mgr<WarManager>("WarManager"), r[0]);
        Assert.Same(Mgr<MapManager>("MapManager"), r[1]);
        Assert.Same(Mgr<ImageManger>("ImageManager"), r[2]);
        Assert.Equal(new[] { "Knife", "Smoke", "SheildCtr" }, new[] { ((GameObject)r[3]).name, ((GameObject)r[4]).name, ((Object)r[5]).name });
        Assert.Equal(4, ((Vector2[])r[6]).Length);
        // The server time arrives as a Lua number, so it is compared as a double.
        Assert.Equal((double)mm.GetCurServerTime(), r[7]);
        Assert.Equal(new object[] { true, hash, true }, new[] { r[8], r[9], r[10] });
        Assert.IsType<LuaInterface.LuaOut<MarchManager>>(r[11]);
        Assert.True(ran);
        Vector3 p = Gm.GUIRoot.transform.FindChild("Canvas3/MapCamera").position;
        // ViewToMarchObj(2.9, 4, 6, 8, 1) moved the camera to x 4, y 6.
        Assert.Equal((4f, 6f), (p.x, p.y));
    }

    [Fact]
    public void UnlockLiftsTheTargetAboveTheCoverForItsTime()
    {
        Start(@"march = {} function march.unlock(u, go) u:setunlockeffect(go) return u.EffectPre, u.ImageCover end
            function march.bad(u) return select(2, pcall(u.setunlockeffect, u, 5)) end");
        var panel = new GameObject("panel");
        var cover = new GameObject("cover");
        cover.SetActive(false);
        var u = panel.AddComponent<UIUnlockanima>();
        u.EffectPre = new GameObject("effect");
        u.ImageCover = cover;
        var a = new GameObject("a");
        a.transform.SetParent(panel.transform);
        var b = new GameObject("b");
        b.transform.SetParent(panel.transform);
        // The first unlock shows the cover, moves a under it with scale 0, and gives a an animator
        // with the unlockanima controller.
        object[] r = Util.CallMethod("march", "unlock", u, a);
        Assert.Equal(new object[] { u.EffectPre, cover }, r);
        Assert.True(cover.activeSelf);
        Assert.Same(cover.transform, a.transform.parent);
        Assert.Equal(2, cover.transform.childCount);
        Assert.Equal(Vector3.zero, a.transform.localScale);
        Assert.Equal("unlockanima", a.GetComponent<Animator>().runtimeAnimatorController.name);
        Host.RunSeconds(1);
        // b is unlocked 1 s later; at 2.6 s a is back under the panel at index 0 without its
        // animator, while b is still under the cover.
        Util.CallMethod("march", "unlock", u, b);
        Host.RunSeconds(1.6f);
        Assert.Same(panel.transform, a.transform.parent);
        Assert.Equal(0, a.transform.GetSiblingIndex());
        Assert.True(cover.activeSelf && b.transform.parent == cover.transform);
        Assert.True(a.GetComponent<Animator>() == null);
        // At 3.6 s the cover is hidden but still holds two children; by 5.1 s they are gone.
        Host.RunSeconds(1);
        Assert.False(cover.activeSelf);
        Assert.Equal(2, cover.transform.childCount);
        Host.RunSeconds(1.5f);
        Assert.Equal(0, cover.transform.childCount);
        // A number where a GameObject is expected comes back as a Lua argument error.
        Assert.Equal("bad argument #2 (GameObject expected, got number)", Util.CallMethod("march", "bad", u)[0]);
    }

    [Fact]
    public void CSharpCallsLuaAndReadsItsTables()
    {
        Start(@"calc = {} function calc.add(a, b) return a + b, { x = a } end
            function twice(s) return s .. s end
            paneldata = { name = 'p', list = { 5 } }");
        // The sum returns as the double 5.0, and the table { x = a } as a Hashtable.
        object[] r = Util.CallMethod("calc", "add", 2, 3);
        Assert.Equal(5.0, r[0]);
        Assert.Equal(2.0, ((Hashtable)r[1])["x"]);
        Assert.Equal(new object[] { "abab" }, Util.CallGlobalMethod("twice", "ab"));
        // A missing module or function answers null instead of throwing.
        Assert.Null(Util.CallMethod("nomodule", "add"));
        Assert.Null(Util.CallMethod("calc", "sub"));
        Hashtable data = DataConver.GetPanelData("paneldata");
        Assert.Equal("p", data["name"]);
        // The Lua array key 1 becomes the double key 1.0 in the Hashtable.
        Assert.Equal(5.0, ((Hashtable)data["list"])[1.0]);
        // A global that does not exist gives an empty Hashtable.
        Assert.Empty(DataConver.GetPanelData("nodata"));
    }
}
