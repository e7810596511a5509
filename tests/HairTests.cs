/*
 * Tests the hair station by driving tool drags, taps and touches through the harness, then
 * checking which sprite layers on the model are enabled, bubble counts, painter state and the
 * names of the expressions the face starts. ToHair sets the unlock index to 1 and can store the
 * level's video unlock in PlayerPrefs before walking through the map to the hair scene. Drag
 * builds a drag command that starts on a bench tool at y 170 and follows one of the path
 * constants, which cross the hair near screen (384, 902). Faces subscribes to the emotion
 * skeleton, so expressions started after the call are recorded for later checks.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The hair station, its bench paging and face, through the host's commands.</summary>
    public class HairTests
    {
        /// <summary>
        /// Prefixes for the bench page content, the model's hair layers and the mini shop panel.
        /// </summary>
        const string B = "Canvas/Bottom/ToolBench/PageView/Content/";
        const string H = "View/HarryStyles(Clone)/Hair/";
        const string Shop = "ShopSimple(Clone)/Panel/";
        // From the bench up into the hair (screen 384, 902) and around in it.
        const string OnHair = " 384 700 384 902 300 850 450 950 300 950 450 850 384 902";
        // Into the hair and straight back out.
        const string Touch = " 384 902 384 500";
        // Into the hair, about 0.3 s in it, and out.
        const string Stay = " 384 850 300 900 450 900 300 900 384 500";

        /// <summary>
        /// Index 1 opens the hair station on the map. With unlocked, the level's video unlock key
        /// is stored before the scene loads, so the station starts free. The 6 s wait covers the
        /// zoom and the loading, and the returned log lets callers check sounds printed on entry.
        /// </summary>
        static string ToHair(Harness g, bool unlocked = true)
        {
            GameManager.Instance.UnlockLevelIndex = 1;
            if (unlocked)
                PlayerPrefs.SetInt("UNLOCK_VIDEO_LEVEL_SCENE_SceneHair", 1);
            g.ToMap();
            string log = g.RunAll("tap MapLayer/EntryCanvas/Hair", "wait 6");
            Assert.Equal("SceneHair", g.Scene);
            return log;
        }

        static string Drag(string tool, float x, string path)
        {
            // For example, Drag("Page0/Shower", 584, Touch) gives the tool path followed by " 584
            // 170 384 902 384 500": a press on the tool at (584, 170), then the path points.
            return "drag " + B + tool + " " + x + " 170" + path;
        }

        static string Page(int i)
        {
            return "tap Canvas/Bottom/ToolBench/Tab" + i;
        }

        static bool Shown(Harness g, string layer)
        {
            // Reads the renderer's enabled flag, not whether the object is active.
            return g.Get<SpriteRenderer>(H + layer).enabled;
        }

        /// <summary>The names of the expressions the face starts from now on.</summary>
        static List<string> Faces(Harness g)
        {
            List<string> seen = new List<string>();
            // The list fills as the Start event fires, so callers read it only after waiting.
            g.Get<Spine.Unity.SkeletonAnimation>("View/HarryStyles(Clone)/Emotion").state.Start += e => seen.Add(e.Animation.Name);
            return seen;
        }

        [Fact]
        public void EveryHairToolChangesTheModel()
        {
            using (Harness g = new Harness())
            {
                ToHair(g);
                // Shampoo is tapped, then rubbed with a touch path, which must leave more than
                // four bubbles.
                g.RunAll("tap " + B + "Page0/Shampoo", "wait 0.5", "touch 300 850 450 950 300 950 450 850");
                Assert.True(g.Find(H + "BubbleContainer").transform.childCount > 4);
                // The shower clears every bubble and shows the wet and water layers.
                g.RunAll(Drag("Page0/Shower", 584, OnHair), "wait 1.2");
                Assert.Equal(0, g.Find(H + "BubbleContainer").transform.childCount);
                Assert.True(Shown(g, "Wet") && Shown(g, "Water") && !Shown(g, "Dry"));

                g.RunAll(Page(1), "wait 1", Drag("Page1/HairDryer", 384, OnHair), "wait 1.2");
                Assert.True(Shown(g, "Dry") && !Shown(g, "Wet") && !Shown(g, "Water"));

                // The comb shows the clean layer at once, and 1.1 s later the main painter layer
                // takes over from it.
                g.RunAll(Page(2), "wait 1", Drag("Page2/Comb", 144, OnHair));
                Assert.True(Shown(g, "Clean") && !Shown(g, "Dry"));
                g.Run("wait 1.1");
                Assert.True(Shown(g, "Front/MainPainter") && !Shown(g, "Clean"));

                // A scissors path across the hair hides Messy0, shows Messy1 and keeps Messy3
                // hidden; Messy0 is also moved to local y -0.5.
                g.RunAll(Drag("Page2/Scissors", 384, " 384 700 294 852 474 852"), "wait 1.3");
                Assert.True(!Shown(g, "Messy/Messy0") && Shown(g, "Messy/Messy1") && !Shown(g, "Messy/Messy3"));
                Assert.Equal(-0.5f, g.Find(H + "Messy/Messy0").transform.localPosition.y, 3);

                g.RunAll(Drag("Page2/Scraper", 624, " 384 700 244 812 524 812"), "wait 1.3");
                Assert.True(!Shown(g, "Side/Side0") && !Shown(g, "Side/Side1"));

                // A dye drag after combing initialises the main painter.
                g.RunAll(Page(3), "wait 1", Drag("Page3/DyeRed", 114, OnHair));
                Assert.True(g.Get<RenderTexturePainter>(H + "Front/MainPainter").IsInited);
            }
        }

        [Fact]
        public void FinishingUnlocksTheLegsAndOpensTheMap()
        {
            using (Harness g = new Harness())
            {
                ToHair(g);
                // Next from the hair station goes back to the map and raises the index to 2, which
                // opens the leg cover.
                g.RunAll("tap Canvas/TopRightAnchor/BtnTopRight/BtnNext", "wait 5");
                Assert.Equal("SceneMap", g.Scene);
                Assert.Equal(2, GameManager.Instance.UnlockLevelIndex);
                Assert.False(g.Find("MapLayer/CoverLeg").activeSelf);
            }
        }

        [Fact]
        public void LockedLevelOpensTheMiniShopAndItsCloseReturnsToTheMap()
        {
            using (Harness g = new Harness())
            {
                // Without the stored unlock, the level cover, the mini shop's levels button and
                // the tool lock are all up.
                ToHair(g, false);
                Assert.True(g.Find("Canvas/Bottom/ToolBench/LevelLock").activeSelf);
                Assert.True(g.Find(Shop + "BtnLevels").activeSelf);
                Assert.True(g.Get<UGUIDrag>(B + "Page0/Shower").IsLock());
                g.RunAll("tap " + Shop + "BtnClose", "wait 5");
                Assert.Equal("SceneMap", g.Scene);
            }
        }

        [Fact]
        public void WatchedVideoUnlocksAndStartsTheLevel()
        {
            using (Harness g = new Harness())
            {
                ToHair(g, false);
                // The video pauses the game until it ends.
                string log = g.Run("tap " + Shop + "BtnVideo");
                // The time scale is 0 right after the tap and back at 1 after 2 s. The log joins
                // both commands, so the happy sound may come from either.
                Assert.Equal(0f, Time.timeScale);
                log += g.Run("wait 2");
                Assert.Equal(1f, Time.timeScale);
                Assert.Null(g.Find("ShopSimple(Clone)"));
                Assert.False(g.Find("Canvas/Bottom/ToolBench/LevelLock").activeSelf);
                Assert.False(g.Get<UGUIDrag>(B + "Page0/Shower").IsLock());
                Assert.Contains("[audio] play 2. Harry_Happy", log);
                // The video records the scene as unlocked, so the shower then works.
                Assert.True(UnlockManager.Instance.IsLevelSceneUnlockedByVideo("SceneHair"));
                g.RunAll(Drag("Page0/Shower", 584, OnHair), "wait 1.2");
                Assert.True(Shown(g, "Wet"));
            }
        }

        [Fact]
        public void ShowerAndDryerFinishTheirTimeAfterTheFirstTouch()
        {
            using (Harness g = new Harness())
            {
                ToHair(g);
                // The drag only touches the hair and leaves at once. The hair is still dry at 0.7
                // s but wet by 1.1 s, so one touch runs the shower's full time. The dryer is
                // checked the same way, with the hair dry again by 1.1 s.
                g.Run(Drag("Page0/Shower", 584, Touch));
                Assert.True(Shown(g, "Dry"));
                g.Run("wait 0.7");
                Assert.True(Shown(g, "Dry"));
                g.Run("wait 0.4");
                Assert.True(Shown(g, "Wet") && !Shown(g, "Dry"));

                g.RunAll(Page(1), "wait 1", Drag("Page1/HairDryer", 384, Touch));
                Assert.True(Shown(g, "Wet"));
                g.Run("wait 1.1");
                Assert.True(Shown(g, "Dry") && !Shown(g, "Wet"));
            }
        }

        [Fact]
        public void CombNeedsOneContinuousStay()
        {
            using (Harness g = new Harness())
            {
                ToHair(g);
                // Three stays shorter than the comb's time, longer together.
                g.RunAll(Page(2), "wait 1", Drag("Page2/Comb", 144, Stay + Stay + Stay), "wait 0.5");
                Assert.True(Shown(g, "Dry"));
                Assert.False(g.Get<ToolComb>(B + "Page2/Comb").IsHairCombDone);
                g.Run(Drag("Page2/Comb", 144, OnHair));
                Assert.True(g.Get<ToolComb>(B + "Page2/Comb").IsHairCombDone);
                Assert.False(Shown(g, "Dry"));
            }
        }

        [Fact]
        public void DyesAreRefusedUntilCombedThenAStrokePaintsTheirTexture()
        {
            using (Harness g = new Harness())
            {
                ToHair(g);
                // A dye drag made before combing leaves the main painter uninitialised.
                g.RunAll(Page(3), "wait 1", Drag("Page3/DyeBlue", 474, OnHair));
                RenderTexturePainter main = g.Get<RenderTexturePainter>(H + "Front/MainPainter");
                Assert.False(main.IsInited);

                g.RunAll(Page(2), "wait 1", Drag("Page2/Comb", 144, OnHair), "wait 1.1", Page(3), "wait 1");
                // The hair is made black, so the blank white dye shows where it is painted.
                Texture2D hair = g.Get<SpriteRenderer>(H + "Front/MainPainter").sprite.texture;
                // The sprite's own texture is overwritten with black and applied before the
                // stroke.
                Color[] black = new Color[hair.width * hair.height];
                for (int i = 0; i < black.Length; i++)
                    black[i] = Color.black;
                hair.SetPixels(black);
                hair.Apply();

                // A short stroke from the hair centre leftward. The painter's source must be the
                // cached dye asset for blue; pixels (128, 128) and (60, 128) turn white while
                // (128, 240) stays black, and the temp painter shows zero coverage.
                g.Run(Drag("Page3/DyeBlue", 474, " 384 700 384 902 300 902"));
                Assert.Same(ResManager.Instance.GetCacheAsset("Hair/Dye/HarryStyles/2.png").texture, main.SourceTexture);
                Texture2D canvas = main.RenderTexture;
                Assert.Equal(Color.white, canvas.GetPixel(128, 128));
                Assert.Equal(Color.white, canvas.GetPixel(60, 128));
                Assert.Equal(Color.black, canvas.GetPixel(128, 240));
                Assert.Equal(0f, g.Get<RenderTexturePainter>(H + "Front/TempPainter").Coverage);
            }
        }

        [Fact]
        public void BenchPagesTurnByTabOrSwipeAndHintsFollow()
        {
            using (Harness g = new Harness())
            {
                ToHair(g);
                // Bubbles are made after a shower, so the swipe below can be seen to clear them.
                g.RunAll(Drag("Page0/Shower", 584, Touch), "wait 1.2", "tap " + B + "Page0/Shampoo", "wait 0.5", "touch 300 850 450 950");
                Assert.True(g.Find(H + "BubbleContainer").transform.childCount > 0);

                // A swipe to the left turns to the dryer; the wash page is reset and the dryer hint shown.
                g.RunAll("drag Canvas/Bottom/ToolBench/PageView 600 170 200 170", "wait 1");
                // A right-to-left swipe on the page view turns to page 1, the dryer page, and
                // clears the bubbles.
                Assert.Equal(1, g.Get<PageView>("Canvas/Bottom/ToolBench/PageView").CurrentPage);
                Assert.Equal(0, g.Find(H + "BubbleContainer").transform.childCount);
                Assert.True(g.Get<UnityEngine.UI.Image>("Canvas/ThinkTipDryer").enabled);
                Assert.True(g.Get<UnityEngine.UI.Image>("Canvas/ThinkTipBg").enabled);

                g.RunAll(Page(2), "wait 1");
                // Tab 2 turns the title page view as well as the tools, and swaps the dryer hint
                // for the comb hint.
                Assert.Equal(2, g.Get<PageView>("Canvas/Bottom/ToolBench/BtnPageView").CurrentPage);
                Assert.False(g.Get<UnityEngine.UI.Image>("Canvas/ThinkTipDryer").enabled);
                Assert.True(g.Get<UnityEngine.UI.Image>("Canvas/ThinkTipComb").enabled);

                g.RunAll(Page(3), "wait 1");
                // Page 3 hides both the bench background and the hint background.
                Assert.False(g.Find("Canvas/Bottom/ToolBench/BenchBg").activeSelf);
                Assert.False(g.Get<UnityEngine.UI.Image>("Canvas/ThinkTipBg").enabled);
            }
        }

        [Fact]
        public void FaceCyclesFollowsTheTouchAndTurnsHappyAndSad()
        {
            using (Harness g = new Harness())
            {
                // The happy sound is printed while entering the station.
                Assert.Contains("[audio] play 2. Harry_Happy", ToHair(g));
                List<string> seen = Faces(g);
                // After 6 s with no input, the face has started both of the idle expressions
                // checked.
                g.Run("wait 6");
                Assert.Contains("zhayan", seen);
                Assert.Contains("tp", seen);

                // Wet hair makes the model happy: its eyes follow a touch.
                g.RunAll(Drag("Page0/Shower", 584, Touch), "wait 4");
                // After a shower, the last expression started is the one named "1", and a touch
                // moves the pupil to local y 0.1.
                Assert.Equal("1", seen[seen.Count - 1]);
                Transform pupil = g.Find("View/HarryStyles(Clone)/Eye/Pupil").transform;
                g.Run("touch 700 1300 710 1300");
                Assert.Equal(0.1f, pupil.localPosition.y, 3);

                // A sad face dropped by a change of mood can be asked for again.
                ModelEmotion face = g.Get<ModelEmotion>("View");
                // The sequence is InsertSad, then eye movement off, then InsertSad again; the ouch
                // sound must be printed within 5 s.
                face.InsertSad();
                face.SetShowEyeMove(false);
                face.InsertSad();
                Assert.Contains("[audio] play 4. Harry_Ouch", g.Run("wait 5"));

                // A scraper drag on page 2 also brings the ouch sound.
                string log = g.RunAll(Page(2), "wait 1", Drag("Page2/Scraper", 624, " 384 700 244 812"), "wait 3");
                Assert.Contains("[audio] play 4. Harry_Ouch", log);
            }
        }
    }
}
