using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
    public class HairTests
    {
        const string B = "Canvas/Bottom/ToolBench/PageView/Content/";
        const string H = "View/HarryStyles(Clone)/Hair/";
        readonly ITestOutputHelper _out;
        public HairTests(ITestOutputHelper o) { _out = o; }

        static void ToHair(Harness g, bool unlocked = true)
        {
            GameManager.Instance.UnlockLevelIndex = 1;
            if (unlocked)
                PlayerPrefs.SetInt("UNLOCK_VIDEO_LEVEL_SCENE_SceneHair", 1);
            g.ToMap();
            g.RunAll("tap MapLayer/EntryCanvas/Hair", "wait 6");
        }

        [Fact]
        public void Debug()
        {
            using (Harness g = new Harness())
            {
                ToHair(g);
                _out.WriteLine(g.Scene);
                _out.WriteLine(g.RunAll("drag " + B + "Page0/Shower 584 170 384 700 384 902 300 850 450 950 300 950 450 850 384 902", "wait 1.2",
                    "tap Canvas/Bottom/ToolBench/Tab1", "wait 1", "drag " + B + "Page1/HairDryer 384 170 384 700 384 902 300 850", "wait 1.2", "show " + H + "Dry"));
                _out.WriteLine(g.RunAll("tap Canvas/Bottom/ToolBench/Tab2", "wait 1"));
                _out.WriteLine(g.RunAll("drag " + B + "Page3/DyeRed 114 170 384 700 384 902"));
                _out.WriteLine("page " + g.Get<PageView>("Canvas/Bottom/ToolBench/PageView").CurrentPage);
                var comb = g.Get<ToolComb>(B + "Page2/Comb");
                var ctt = g.Get<CollisionTriggerTool>(B + "Page2/Comb");
                _out.WriteLine("cols " + ctt._colliders.Length + " " + ctt._colliders[0].name);
                comb.OnTriggerDone.AddListener(() => _out.WriteLine("DONE"));
                ctt.OnHonverCollisions.AddListener(() => _out.WriteLine("hover " + Time.time + " " + ctt.CurrentCollider.name + " " + ctt._colliders[0].enabled));
                ctt.OnHonverOutCollisions.AddListener(() => _out.WriteLine("out " + Time.time));
                _out.WriteLine("short " + g.Run("drag " + B + "Page2/Comb 144 170 384 700 384 902 300 850"));
                _out.WriteLine(g.Run("drag " + B + "Page2/Comb 144 170 384 700 384 902 300 850 450 950 300 950 450 850 384 902"));
                _out.WriteLine(g.Run("show " + H + "Dry"));
            }
        }
    }
}
