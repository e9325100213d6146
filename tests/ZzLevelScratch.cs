using System;
using System.IO;
using UnityEngine;
using Xunit;
public class ZzLevelScratch
{
    [Fact]
    public void Scratch()
    {
        var cmds = File.Exists("/work/stage/hostlevel/cmds.txt") ? File.ReadAllLines("/work/stage/hostlevel/cmds.txt") : new string[0];
        var dir = Path.Combine(Path.GetTempPath(), "scr_" + Guid.NewGuid().ToString("N"));
        var sw = new StringWriter();
        EngineHost.Log += l => sw.WriteLine("LOG " + l);
        Host.Program.Boot(dir);
        int level = int.Parse(Environment.GetEnvironmentVariable("LVL") ?? "1");
        M_GameData.setMapLevel(level);
        EngineHost.LoadScene("LevelSence");
        EngineHost.RunSeconds(6);
        foreach (var c in cmds)
        {
            if (c.StartsWith("auto"))
            {
                var s = LevelPlayTests.FindSwap(c == "automatch");
                sw.WriteLine("# " + c + " -> " + (s == null ? "none" : string.Join(" ", s)));
                if (s != null) Host.Program.Execute("swap " + string.Join(" ", s), sw);
            }
            else if (c.StartsWith("eval ")) { sw.WriteLine("# state " + M_GamePlay.Instance.m_gameState + " steps " + LevelManager.Instance.getSteps() + " score " + LevelManager.Instance.m_scoreInLevel + " expl " + M_GamePlay.Instance.explosionCount + " fly " + M_GamePlay.Instance.flyItems.Count + " harvest " + M_GamePlay.Instance.isHarvest + " prep " + M_GamePlay.Instance.isPrepareHarvest + " t " + Time.time); }
            else Host.Program.Execute(c, sw);
        }
        File.WriteAllText("/work/stage/hostlevel/out.txt", sw.ToString());
    }
}
