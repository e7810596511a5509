/*
 * Drives the beard station through Harness commands such as tap, drag, touch and wait, then checks
 * the model and bench by object path: which beard sprites are shown, how much of a painted layer
 * is covered, which bench page is current and whether the level lock is up. Enter goes from the
 * map into the station and by default frees the level through the shop's video button, so most
 * tests begin with working tools. Shown and Coverage each read one part of the model under the
 * Beard path.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The beard station, its bench paging and face, and the rules its tools rest on.</summary>
    public class BeardTests
    {
        const string Bench = "Canvas/Bottom/ToolBench";
        const string Pages = Bench + "/PageView/Content";
        /// <summary>
        /// The model is an instantiated copy, so its path carries the (Clone) suffix Unity gives
        /// such objects.
        /// </summary>
        const string Beard = "View/HarryStyles(Clone)/Beard";

        /// <summary>From the home screen to the beard station, its level freed by a watched video.</summary>
        static Harness Enter(bool unlock = true)
        {
            // The 5-second wait lets the scene load before its name is checked; with unlock false
            // the lock stays up, as LevelLockAndItsVideoUnlock needs.
            Harness h = new Harness();
            h.ToMap();
            h.RunAll("tap MapLayer/EntryCanvas/Beard", "wait 5");
            Assert.Equal("SceneBeard", h.Scene);
            if (unlock)
                h.RunAll("tap " + Bench + "/LevelLock", "wait 1", "tap ShopSimple(Clone)/Panel/BtnVideo", "wait 2");
            return h;
        }

        static bool Shown(Harness h, string path)
        {
            // A part counts as shown when its SpriteRenderer is enabled, whether or not its
            // GameObject is active.
            return h.Get<SpriteRenderer>(Beard + "/" + path).enabled;
        }

        static float Coverage(Harness h, string layer)
        {
            return h.Get<RenderTexturePainter>(Beard + "/" + layer).Coverage;
        }

        [Fact]
        public void ToolsWorkOnTheModel()
        {
            using (Harness h = Enter())
            {
                // One scissors stroke hides Messy0 but leaves Messy3 shown, so a single cut does
                // not clear all the messy hair.
                h.RunAll("drag " + Pages + "/Page0/Scissors 114 170 114 400 304 742", "wait 1.5");
                Assert.False(Shown(h, "Messy/Messy0"));
                Assert.True(Shown(h, "Messy/Messy3"));

                h.Run("drag " + Pages + "/Page0/Forceps 654 170 654 400 354 862");
                h.Run("wait 1.5");
                Assert.False(Shown(h, "Fur/Fur0"));

                // Tab1 turns the bench to page 1; the bubble tool is tapped and a touch path then
                // leaves at least one bubble under BubbleContainer.
                h.RunAll("tap " + Bench + "/Tab1", "wait 1", "tap " + Pages + "/Page1/Bubble", "wait 0.5", "touch 300 740 460 740 460 820");
                Assert.True(h.Find(Beard + "/BubbleContainer").transform.childCount > 0);
                // The shaver stroke shows a red mark and lowers the Bottom layer's coverage below
                // 1.
                h.RunAll("drag " + Pages + "/Page1/Shaver 384 170 384 400 304 822", "wait 1");
                Assert.True(Shown(h, "Red/Red0"));
                Assert.True(Coverage(h, "Bottom") < 1f);

                // The unguent hides that red mark and leaves a Cream(Clone) among the Red
                // children.
                h.RunAll("tap " + Bench + "/Tab2", "wait 1", "drag " + Pages + "/Page2/Unguent 294 170 294 400 304 822");
                Assert.False(Shown(h, "Red/Red0"));
                Assert.Contains(h.Find(Beard + "/Red").GetComponentsInChildren<Transform>(), t => t.name == "Cream(Clone)");
            }
        }

        [Fact]
        public void BenchPagesBySwipeAndTopButtons()
        {
            using (Harness h = Enter())
            {
                PageView tools = h.Get<PageView>(Bench + "/PageView");
                PageView titles = h.Get<PageView>(Bench + "/BtnPageView");
                // A 400-pixel swipe to the left, from x 600 to 200, turns to page 1, where the
                // bench background and action tip show.
                h.RunAll("drag " + Bench + "/PageView 600 170 200 170", "wait 1");
                Assert.Equal(1, tools.CurrentPage);
                Assert.True(h.Find(Bench + "/BenchBg").activeSelf);
                Assert.True(h.Find(Bench + "/TipAction").activeSelf);

                // One tab tap moves the tool pages and the title pages together, and page 2 hides
                // the background and the tip.
                h.RunAll("tap " + Bench + "/Tab2", "wait 1");
                Assert.Equal(2, tools.CurrentPage);
                Assert.Equal(2, titles.CurrentPage);
                Assert.False(h.Find(Bench + "/BenchBg").activeSelf);
                Assert.False(h.Find(Bench + "/TipAction").activeSelf);

                // A short swipe snaps back.
                h.RunAll("drag " + Bench + "/PageView 400 170 350 170", "wait 1");
                Assert.Equal(2, tools.CurrentPage);

                // The bench is blocked while it slides in.
                h.Get<BeardCanvasController>("Canvas").ShowToolAnim();
                // The block layer is up right after ShowToolAnim and down after 1.2 seconds, which
                // bounds how long the bench ignores input.
                Assert.True(h.Find(Bench + "/BlockLayer").activeSelf);
                h.Run("wait 1.2");
                Assert.False(h.Find(Bench + "/BlockLayer").activeSelf);
            }
        }

        [Fact]
        public void FaceCyclesFollowsTheTouchAndSpeaks()
        {
            using (Harness h = new Harness())
            {
                h.ToMap();
                // Waiting six seconds after the video unlock gives time for both greeting lines;
                // the log that RunAll returns is searched for their audio entries.
                string said = h.RunAll("tap MapLayer/EntryCanvas/Beard", "wait 5", "tap " + Bench + "/LevelLock", "wait 1",
                    "tap ShopSimple(Clone)/Panel/BtnVideo", "wait 6");
                Assert.Contains("[audio] play 2. Harry_Happy", said);
                Assert.Contains("[audio] play 7. Harry_Curious", said);

                // Pulling a hair hurts.
                said = h.RunAll("drag " + Pages + "/Page0/Forceps 654 170 654 400 354 862", "wait 5");
                Assert.Contains("[audio] play 4. Harry_Ouch", said);

                // The forceps taken up, the eyes follow the touch.
                Transform pupil = h.Find("View/HarryStyles(Clone)/Eye/Pupil").transform;
                Vector3 rest = pupil.localPosition;
                // Waits in 0.2-second steps, at most 20 times (4 seconds), for the eye holding the
                // pupil to become active; the touch is sent either way, so an eye that never shows
                // fails the assertion.
                for (int i = 0; i < 20 && !pupil.parent.gameObject.activeSelf; i++)
                    h.Run("wait 0.2");
                // A touch moving up from y 1300 to 1250 at x 700 must raise both the pupil's local
                // x and y above their rest values.
                h.Run("touch 700 1300 700 1250");
                Assert.True(pupil.localPosition.x > rest.x && pupil.localPosition.y > rest.y);
            }
        }

        [Fact]
        public void CutAgainstGrow()
        {
            using (Harness h = Enter())
            {
                h.RunAll("drag " + Pages + "/Page0/Scissors 114 170 114 400 304 742", "wait 1.5");
                Assert.False(Shown(h, "Messy/Messy0"));
                // The scissors do not bring back what they cut.
                h.RunAll("drag " + Pages + "/Page0/Scissors 114 170 114 400 304 742", "wait 1.5");
                Assert.False(Shown(h, "Messy/Messy0"));

                // GrowBeard brings Messy0 back fully opaque at local (-0.8, -0.4, 0), so growing
                // undoes what the cut hid.
                h.RunAll("tap " + Bench + "/Tab2", "wait 1", "drag " + Pages + "/Page2/GrowBeard 654 170 654 400 304 742 464 742", "wait 0.5");
                Assert.True(Shown(h, "Messy/Messy0"));
                Assert.Equal(1f, h.Get<SpriteRenderer>(Beard + "/Messy/Messy0").color.a);
                Assert.Equal(new Vector3(-0.8f, -0.4f, 0), h.Find(Beard + "/Messy/Messy0").transform.localPosition);
                Assert.True(Shown(h, "Messy/Messy3"));
            }
        }

        [Fact]
        public void HoverSentOnceADrag()
        {
            using (Harness h = Enter())
            {
                // The aftershave crosses both red marks; only the first hover puts on lotion.
                h.RunAll("tap " + Bench + "/Tab2", "wait 1", "drag " + Pages + "/Page2/AfterShave 474 170 474 400 464 822 304 822");
                Transform[] creams = h.Find(Beard + "/Red").GetComponentsInChildren<Transform>().Where(t => t.name == "Cream(Clone)").ToArray();
                Assert.NotEmpty(creams);
                // Every cream lies at (0.8, 0.4, 0), on a single mark, even though the drag went
                // on to a second point.
                Assert.All(creams, c => Assert.Equal(new Vector3(0.8f, 0.4f, 0), c.localPosition));

                // The next drag may splash again.
                h.RunAll("wait 1", "drag " + Pages + "/Page2/AfterShave 474 170 474 400 304 822");
                Assert.Contains(h.Find(Beard + "/Red").GetComponentsInChildren<Transform>(), t => t.name == "Cream(Clone)" && t.localPosition.x < 0);
            }
        }

        [Fact]
        public void PainterErasesAndGrowPaintsBack()
        {
            using (Harness h = Enter())
            {
                // One electric-shaver stroke lowers Front coverage while the Bottom painter is
                // left uninitialized.
                h.Run("drag " + Pages + "/Page0/ElectricShaver 294 170 294 400 300 780 460 780");
                float front = Coverage(h, "Front");
                Assert.True(front < 1f);
                Assert.False(h.Get<RenderTexturePainter>(Beard + "/Bottom").IsInited);
                // The stroke over, the layer is back in painter mode.
                Assert.False(h.Get<RenderTexturePainter>(Beard + "/Front").IsEraser);

                // GrowBeard over the same points raises Front coverage above its value right after
                // the shave.
                h.RunAll("tap " + Bench + "/Tab2", "wait 1", "drag " + Pages + "/Page2/GrowBeard 654 170 654 400 300 780 460 780");
                Assert.True(Coverage(h, "Front") > front);
            }
        }

        [Fact]
        public void PageLeftIsResetBeforeTheNewOneIsReadied()
        {
            using (Harness h = Enter())
            {
                // The bubble count is checked before the page change, so the reset below is what
                // empties the container.
                h.RunAll("tap " + Bench + "/Tab1", "wait 1", "tap " + Pages + "/Page1/Bubble", "wait 0.5", "touch 300 740 460 740");
                BubbleTool bubble = h.Get<BubbleTool>(Pages + "/Page1/Bubble");
                Assert.True(bubble.HasBubble());

                // Going on to page 2 resets page 1, the one left: its bubbles go.
                h.RunAll("tap " + Bench + "/Tab2", "wait 1");
                Assert.False(bubble.HasBubble());
                Assert.Equal(0, h.Find(Beard + "/BubbleContainer").transform.childCount);
            }
        }

        [Fact]
        public void LevelLockAndItsVideoUnlock()
        {
            using (Harness h = Enter(false))
            {
                Assert.True(h.Find(Bench + "/LevelLock").activeSelf);
                // A locked tool does not cut; its tap opens the shop.
                h.RunAll("drag " + Pages + "/Page0/Scissors 114 170 114 400 304 742", "wait 1.5");
                Assert.True(Shown(h, "Messy/Messy0"));
                h.RunAll("tap " + Pages + "/Page0/Scissors", "wait 0.5");
                Assert.NotNull(h.Find("ShopFull(Clone)"));
                // The full shop is closed first, so the next shop opened from the lock is the
                // simple one.
                h.RunAll("tap ShopFull(Clone)/Panel/BtnClose", "wait 0.5");

                // Buying answers unpaid: still locked.
                h.RunAll("tap " + Bench + "/LevelLock", "wait 1", "tap ShopSimple(Clone)/Panel/BtnLevels", "wait 1");
                Assert.True(h.Find(Bench + "/LevelLock").activeSelf);
                // The video button, unlike the levels button, lifts the lock, and the next
                // scissors stroke then cuts.
                h.RunAll("tap " + Bench + "/LevelLock", "wait 1", "tap ShopSimple(Clone)/Panel/BtnVideo", "wait 2");
                Assert.False(h.Find(Bench + "/LevelLock").activeSelf);
                h.RunAll("drag " + Pages + "/Page0/Scissors 114 170 114 400 304 742", "wait 1.5");
                Assert.False(Shown(h, "Messy/Messy0"));

                // The video's unlock is kept.
                h.Restart();
                h.ToMap();
                // Enter is not used here, so nothing unlocks after Restart; a lock that is down
                // shows the unlock was stored.
                h.RunAll("tap MapLayer/EntryCanvas/Beard", "wait 5");
                Assert.False(h.Find(Bench + "/LevelLock").activeSelf);
            }
        }

        [Fact]
        public void FinishingSetsUnlockLevelIndexOne()
        {
            using (Harness h = Enter())
            {
                // Unlocking the station by video leaves UnlockLevelIndex at 0; only finishing
                // through BtnNext raises it.
                Assert.Equal(0, GameManager.Instance.UnlockLevelIndex);
                h.RunAll("tap Canvas/TopRightAnchor/BtnTopRight/BtnNext", "wait 4");
                Assert.Equal("SceneMap", h.Scene);
                Assert.Equal(1, GameManager.Instance.UnlockLevelIndex);
                // Back on the map, the hair cover is gone and the leg cover is still up, matching
                // index 1.
                Assert.False(h.Find("MapLayer/CoverHair").activeSelf);
                Assert.True(h.Find("MapLayer/CoverLeg").activeSelf);

                // The index survives Restart, so it is stored beyond the running scene.
                h.Restart();
                Assert.Equal(1, GameManager.Instance.UnlockLevelIndex);
            }
        }
    }
}
