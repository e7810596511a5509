/*
 * Tests the leg station through the harness: tool drags, bench paging, masks chosen per role, the
 * locked-level shop and timed effects. Enter sets the unlock index to 2, walks through the map to
 * the leg scene and, unless told otherwise, taps the mini shop's video to free the level; it
 * returns the harness so it can sit in a using. Layer and Shown read painter layers and sprite
 * renderers under the boy model. A painter's Coverage falls as a layer is wiped and rises as one
 * is painted, and the tests compare it before and after each tool.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The leg station, its bench paging and the rules its tools rest on.</summary>
    public class LegTests
    {
        /// <summary>
        /// The bench root, its page content and the boy model clone used by most checks.
        /// </summary>
        const string Bench = "Canvas/Bottom/ToolBench";
        const string Pages = Bench + "/PageView/Content";
        const string Boy = "View/LegBoy(Clone)";

        /// <summary>From the home screen through the map to the leg station; with unlock, a watched video frees the level.</summary>
        static Harness Enter(Harness h, string role = "HarryStyles", bool unlock = true)
        {
            // Index 2 opens the leg station on the map. After the video, the 2 s wait lets the
            // shop close and the tools unlock.
            GameManager.Instance.UnlockLevelIndex = 2;
            h.ToMap(role);
            h.RunAll("tap MapLayer/EntryCanvas/Leg", "wait 6");
            Assert.Equal("SceneLeg", h.Scene);
            if (unlock)
                h.RunAll("tap ShopSimple(Clone)/Panel/BtnVideo", "wait 2");
            return h;
        }

        static RenderTexturePainter Layer(Harness h, string layer)
        {
            return h.Get<RenderTexturePainter>(Boy + "/" + layer);
        }

        static bool Shown(Harness h, string path)
        {
            return h.Get<SpriteRenderer>(Boy + "/" + path).enabled;
        }

        [Fact]
        public void LegToolsWorkAndFinishingReturnsToTheMap()
        {
            using (Harness h = Enter(new Harness()))
            {
                Assert.False(h.Find(Bench + "/LevelLock").activeSelf);
                Assert.False(h.Get<UGUIDrag>(Pages + "/Page1/Forceps").IsLock());

                // A shaver path over the leg lowers the messy layer's coverage below 0.95.
                h.RunAll("tap " + Bench + "/Tab1", "wait 1", "drag " + Pages + "/Page1/ElectricShaver 234 170 234 300 300 1000 450 1000 450 700");
                Assert.True(Layer(h, "MessyLayer").Coverage < 0.95f);
                // The forceps drag to one hair spot hides Messy0 while Messy3 stays shown.
                h.RunAll("wait 1", "drag " + Pages + "/Page1/Forceps 534 170 534 300 284 1022", "wait 1.5");
                Assert.False(Shown(h, "Messy/Messy0"));
                Assert.True(Shown(h, "Messy/Messy3"));

                // The woundplast hides Scar0, shows Scar1 and adds a band-aid, which is gone 3.2 s
                // later.
                h.RunAll("tap " + Bench + "/Tab2", "wait 1", "drag " + Pages + "/Page2/Woundplast 584 170 584 300 424 942");
                Assert.False(Shown(h, "Scar/Scar0"));
                Assert.True(Shown(h, "Scar/Scar1"));
                Assert.NotNull(h.Find(Boy + "/Scar/BandAid(Clone)"));
                h.Run("wait 3.2");
                Assert.Null(h.Find(Boy + "/Scar/BandAid(Clone)"));

                // Next from the leg station goes back to the map.
                h.RunAll("tap Canvas/TopRightAnchor/BtnTopRight/BtnNext", "wait 4");
                Assert.Equal("SceneMap", h.Scene);
            }
        }

        [Fact]
        public void BenchPagesBySwipeAndTopButtons()
        {
            using (Harness h = Enter(new Harness()))
            {
                PageView tools = h.Get<PageView>(Bench + "/PageView");
                PageView titles = h.Get<PageView>(Bench + "/BtnPageView");
                // The soap is tapped and rubbed along the leg so there are bubbles to be cleared.
                h.RunAll("tap " + Pages + "/Page0/Soap", "wait 0.6", "touch 384 1090 384 980 384 870 384 760 384 650");
                Assert.True(h.Find(Boy + "/BubbleContainer").transform.childCount > 0);

                // A sideways drag on a tool turns the page; the soap's page is reset: its bubbles and hand go.
                h.RunAll("drag " + Pages + "/Page0/Towel 654 170 200 170", "wait 1");
                Assert.Equal(1, tools.CurrentPage);
                Assert.Equal(0, h.Find(Boy + "/BubbleContainer").transform.childCount);
                Assert.False(h.Find("Canvas/Hand").activeSelf);

                // Tab 2 moves both the tool and title views; page 2 shows the bench background and
                // action tip, and page 3 hides both.
                h.RunAll("tap " + Bench + "/Tab2", "wait 1");
                Assert.Equal(2, tools.CurrentPage);
                Assert.Equal(2, titles.CurrentPage);
                Assert.True(h.Find(Bench + "/BenchBg").activeSelf);
                Assert.True(h.Find(Bench + "/TipAction").activeSelf);
                h.RunAll("tap " + Bench + "/Tab3", "wait 1");
                Assert.Equal(3, tools.CurrentPage);
                Assert.False(h.Find(Bench + "/BenchBg").activeSelf);
                Assert.False(h.Find(Bench + "/TipAction").activeSelf);
            }
        }

        [Fact]
        public void BoyAndGirlGetTheirOwnLegMasksAndIconColour()
        {
            using (Harness h = Enter(new Harness()))
            {
                SceneLegManager manager = h.Get<SceneLegManager>("SceneLegManager");
                // The default role gets the boy leg sprite, its own dirt masks, six messy children
                // and the white icon set, shown at full alpha.
                Assert.Equal("b_leg_w", h.Get<SpriteRenderer>(Boy + "/Leg").sprite.name);
                Assert.Equal("b_heihei", Layer(h, "MessyDirt").SourceTexture.name);
                Assert.Equal("b_wuzi", Layer(h, "Dirt").SourceTexture.name);
                Assert.Equal(6, h.Find(Boy + "/Messy").transform.childCount);
                Assert.NotNull(manager.GetCacheAsset("Leg/Icon/White/Soap.png"));
                Assert.Equal(1f, h.Get<Image>(Bench + "/TipAction/Icon").color.a);

                // The video unlock is kept: the girl's visit starts at once.
                h.Restart();
                // After the restart, characters are marked owned so the girl role can be chosen,
                // and Enter runs without the video. No shop appears, so the earlier video unlock
                // for the level was saved.
                PluginManager.Instance.store.MarkOwned("CHARACTERS");
                Enter(h, "OprahWinfrey", false);
                Assert.Null(h.Find("ShopSimple(Clone)"));
                Assert.Null(h.Find(Boy));
                const string girl = "View/LegGirl(Clone)";
                Assert.Equal("g_leg_b", h.Get<SpriteRenderer>(girl + "/Leg").sprite.name);
                Assert.Equal("g_scrub", h.Get<RenderTexturePainter>(girl + "/Scrub").SourceTexture.name);
                Assert.Equal("g_body_lotion", h.Get<RenderTexturePainter>(girl + "/Lotion").SourceTexture.name);
                Assert.Equal(4, h.Find(girl + "/Messy").transform.childCount);
                // After 0.5 s the scene's manager holds the black icon set and not the white one.
                h.Run("wait 0.5");
                SceneLegManager girlManager = h.Get<SceneLegManager>("SceneLegManager");
                Assert.NotNull(girlManager.GetCacheAsset("Leg/Icon/Black/Soap.png"));
                Assert.Null(girlManager.GetCacheAsset("Leg/Icon/White/Soap.png"));

                // Donald Trump is a boy role too.
                h.Restart();
                // A third role also gets the boy model, its masks and the white icons.
                Enter(h, "DonaldTrump", false);
                Assert.Equal("b_leg_w", h.Get<SpriteRenderer>(Boy + "/Leg").sprite.name);
                Assert.Equal("b_wuzi", Layer(h, "Dirt").SourceTexture.name);
                h.Run("wait 0.5");
                Assert.NotNull(h.Get<SceneLegManager>("SceneLegManager").GetCacheAsset("Leg/Icon/White/Soap.png"));
            }
        }

        [Fact]
        public void LockedLevelOpensTheMiniShopAndItsPurchaseFreesTheTools()
        {
            using (Harness h = Enter(new Harness(), unlock: false))
            {
                Assert.True(h.Find(Bench + "/LevelLock").activeSelf);
                // The shop opened by a locked level shows the levels button and hides the
                // characters button.
                Assert.True(h.Find("ShopSimple(Clone)/Panel/BtnLevels").activeSelf);
                Assert.False(h.Find("ShopSimple(Clone)/Panel/BtnCharacters").activeSelf);
                Assert.True(h.Get<UGUIDrag>(Pages + "/Page0/Shower").IsLock());

                // Unpaid: the shop closes, still locked; a tap on the cover opens it again. Paid: the cover
                // goes and the tools are freed.
                h.RunAll("tap ShopSimple(Clone)/Panel/BtnLevels", "wait 1");
                Assert.Null(h.Find("ShopSimple(Clone)"));
                Assert.True(h.Find(Bench + "/LevelLock").activeSelf);
                // Once the purchase is owned, a tap on the cover reopens the shop. Buying then
                // removes the cover, frees the tools and leaves the bench at anchored y 190.
                PluginManager.Instance.store.MarkOwned("LEVELS");
                h.RunAll("tap " + Bench + "/LevelLock", "tap ShopSimple(Clone)/Panel/BtnLevels", "wait 2");
                Assert.Null(h.Find("ShopSimple(Clone)"));
                Assert.False(h.Find(Bench + "/LevelLock").activeSelf);
                Assert.False(h.Get<UGUIDrag>(Pages + "/Page0/Shower").IsLock());
                Assert.Equal(190f, (h.Find(Bench).transform as RectTransform).anchoredPosition.y, 1);
            }

            // Closing the mini shop goes back to the map.
            using (Harness h = Enter(new Harness(), unlock: false))
            {
                // A second harness checks that closing the mini shop goes back to the map.
                h.RunAll("tap ShopSimple(Clone)/Panel/BtnClose", "wait 4");
                Assert.Equal("SceneMap", h.Scene);
            }
        }

        [Fact]
        public void CleanDoneOnlyAfterTheLastBubbleIsWiped()
        {
            using (Harness h = Enter(new Harness()))
            {
                Transform water = h.Find(Boy + "/Water").transform;
                // This five-point soap path leaves exactly eight bubbles.
                h.RunAll("tap " + Pages + "/Page0/Soap", "wait 0.6", "touch 384 1090 384 980 384 870 384 760 384 650");
                Assert.Equal(8, h.Find(Boy + "/BubbleContainer").transform.childCount);
                h.RunAll("tap " + Pages + "/Page0/Scrub", "wait 3.5");
                // Tapping the scrub and waiting 3.5 s brings its image rotation back to 0; rubbing
                // then paints more than 0.1 of the scrub layer.
                Assert.Equal(0f, h.Find(Pages + "/Page0/Scrub/Image").transform.localEulerAngles.z, 2);
                h.RunAll("touch 300 1000 450 900 300 800 450 700", "wait 1");
                float scrub = Layer(h, "Scrub").Coverage;
                Assert.True(scrub > 0.1f);

                // The top of the leg rinsed: bubbles are left, the leg stays dry.
                h.RunAll("drag " + Pages + "/Page0/Shower 474 170 474 300 620 1000 384 1090", "wait 1");
                int left = h.Find(Boy + "/BubbleContainer").transform.childCount;
                Assert.InRange(left, 1, 7);
                Assert.Equal(0f, water.localScale.x);

                // Without a trigger point of its own the shower rinses where it is dragged.
                h.Get<UGUIDrag>(Pages + "/Page0/Shower")._triggerPosition = null;
                // A drag down the middle of the leg clears every bubble, brings the water to scale
                // 1 with alpha at least 0.89, and lowers the scrub and dirt layers.
                h.RunAll("drag " + Pages + "/Page0/Shower 474 170 474 300 384 980 384 650", "wait 1");
                Assert.Equal(0, h.Find(Boy + "/BubbleContainer").transform.childCount);
                Assert.Equal(1f, water.localScale.x);
                Assert.True(h.Get<MeshRenderer>(Boy + "/Water").materials[0].GetFloat("_Alpha") >= 0.89f);
                Assert.True(Layer(h, "Scrub").Coverage < scrub);
                Assert.True(Layer(h, "Dirt").Coverage < 0.95f);

                // The water layer is full at 1 before the towel, and one towel stroke brings it
                // below 0.95.
                Assert.Equal(1f, Layer(h, "Water").Coverage);
                h.Run("drag " + Pages + "/Page0/Towel 654 170 654 300 384 1000 384 700");
                Assert.True(Layer(h, "Water").Coverage < 0.95f);
            }
        }

        [Fact]
        public void LotionFadesAndIsDisposedAfterTheStroke()
        {
            using (Harness h = Enter(new Harness()))
            {
                RectTransform cap = h.Find(Pages + "/Page3/Lotion/Cap").transform as RectTransform;
                // Tapping the lotion raises ToolBlockLayer; after 2.5 s more the layer is down and
                // the cap is turned to 60 degrees.
                h.RunAll("tap " + Bench + "/Tab3", "wait 1", "tap " + Pages + "/Page3/Lotion", "wait 1");
                Assert.True(h.Find("Canvas/ToolBlockLayer").activeSelf);
                h.Run("wait 2.5");
                Assert.False(h.Find("Canvas/ToolBlockLayer").activeSelf);
                Assert.Equal(60f, cap.localEulerAngles.z, 1);

                RenderTexturePainter lotion = Layer(h, "Lotion");
                Assert.Equal(0f, lotion.Coverage);
                // Two presses without a move leave two dots, no line between them.
                h.Run("touch 300 1000");
                float dot = lotion.Coverage;
                h.Run("touch 450 700");
                // The second dot must bring coverage to between 1.5 and 2.5 times the first.
                Assert.InRange(lotion.Coverage, dot * 1.5f, dot * 2.5f);
                h.Run("touch 300 1000 450 900 300 800 450 700");
                Assert.True(lotion.Coverage > 0.1f);
                // 0.4 s after the stroke the canvas alpha is mid-fade. A second later the painter
                // is no longer inited and the cap is back at (0, 80).
                h.Run("wait 0.4");
                Assert.InRange(lotion.CanvasAlpha, 0.1f, 0.9f);
                h.Run("wait 1");
                Assert.False(lotion.IsInited);
                Assert.Equal(new Vector2(0, 80), cap.anchoredPosition);

                // After the demo a second tap puts the lotion away.
                h.RunAll("tap " + Pages + "/Page3/Lotion", "wait 3.5", "tap " + Pages + "/Page3/Lotion", "wait 1");
                Assert.Equal(new Vector2(0, 80), cap.anchoredPosition);
            }
        }

        [Fact]
        public void WaxStripShowsItsFramesThenGoes()
        {
            using (Harness h = Enter(new Harness()))
            {
                // The wax stroke must paint more than 0.05 of its layer, and the paper drag then
                // lowers both the wax and the messy dirt.
                h.RunAll("tap " + Bench + "/Tab2", "wait 1", "drag " + Pages + "/Page2/Wax 184 170 184 300 300 1000 450 900", "wait 1");
                float wax = Layer(h, "Wax").Coverage;
                Assert.True(wax > 0.05f);

                h.Run("drag " + Pages + "/Page2/Paper 384 170 384 300 300 1000 450 900");
                Assert.True(Layer(h, "Wax").Coverage < wax);
                Assert.True(Layer(h, "MessyDirt").Coverage < 0.95f);
                string strip = Pages + "/Page2/Paper/WaxPaper(Clone)/Anim";
                // Frame 1 shows at once, frame 2 after 1 s, and frames 3 and 4 after 0.8 s each.
                // Exactly one Anim image is enabled each time, and 1 s after frame 4 the paper
                // clone is destroyed.
                foreach (int frame in new[] { 1, 2, 3, 4 })
                {
                    if (frame > 1)
                        h.Run(frame == 2 ? "wait 1" : "wait 0.8");
                    for (int i = 1; i <= 4; i++)
                        Assert.Equal(i == frame, h.Get<Image>(strip + i).enabled);
                }
                h.Run("wait 1");
                Assert.Null(h.Find(Pages + "/Page2/Paper/WaxPaper(Clone)"));

                // Left twice in a row, the wax fades once, from the second leave.
                ScribbleTool waxTool = h.Get<ScribbleTool>(Pages + "/Page2/Wax");
                // The two ResetStatus calls are 0.5 s apart. The layer is still inited 0.5 s after
                // the second call and gone by 1 s after it.
                waxTool.ResetStatus();
                h.Run("wait 0.5");
                waxTool.ResetStatus();
                h.Run("wait 0.5");
                Assert.True(Layer(h, "Wax").IsInited);
                h.Run("wait 0.5");
                Assert.False(Layer(h, "Wax").IsInited);
            }
        }
    }
}
