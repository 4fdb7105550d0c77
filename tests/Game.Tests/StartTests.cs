/*
 * A first start on a new data folder copies DataFile.db into it and logs its copy marker; a second
 * start on the same folder logs the found and version markers instead and skips the copy. Both
 * starts reach the stubbed Lua startload.
 */
using System.IO;
using Xunit;

public class StartTests
{
    [Fact]
    public void FirstStartCopiesTheDatabaseAndTheNextOpensIt()
    {
        // The tuple is written as load_first.lua, so startload prints a marker the test can find.
        var lua = ("load_first", "load_first = {} function load_first.startload() print('startload reached') end");
        string data = TestGame.Start(null, lua);
        Assert.True(File.Exists(Path.Combine(data, "DataFile.db")));
        Assert.True(TestGame.Logged("开始转移DB"));
        Assert.True(TestGame.Logged("startload reached"));

        TestGame.Start(data, lua);
        Assert.True(TestGame.Logged("存在DB"));
        Assert.True(TestGame.Logged("版本比较成功"));
        Assert.False(TestGame.Logged("开始转移DB"));
        Assert.True(TestGame.Logged("startload reached"));
    }
}
