/*
 * Drives the front end of the game through the harness's typed commands (tap, wait, drag, touch)
 * and checks scene names, found objects, transforms and the text each command prints. Each test
 * builds its own Harness. By default the harness has already stepped through the launch to the
 * home screen; passing false leaves it on the launch scene. Restart resets engine and static state
 * but keeps the same data folder, so any check made after it tests what was saved. The log strings
 * returned by Run and RunAll are searched for tagged lines such as module, store, url, ads and
 * audio entries.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Launch, home, role select, map, menu, ads and small parts, through the host's commands.</summary>
    public class FrontTests
    {
        /// <summary>
        /// Path prefixes for the horizontal and vertical submenus under the home menu; tests append
        /// a button name to each.
        /// </summary>
        const string H = "HomeCanvas/Menu/SubMenuHorizontal/";
        const string V = "HomeCanvas/Menu/SubMenuVertical/";

        /// <summary>
        /// The harness is built without launch, so the launch scene can be seen at 0.03 s with its
        /// default loading overlay, before 5 s more bring up the home scene with the overlay gone.
        /// </summary>
        [Fact]
        public void LaunchBringsUpTheHomeScreen()
        {
            using (Harness g = new Harness(false))
            {
                string log = g.Run("wait 0.03");
                Assert.Equal("SceneLaunch", g.Scene);
                Assert.NotNull(g.Find("LoadingDefault(Clone)"));
                log += g.Run("wait 5");
                Assert.Equal("SceneHome", g.Scene);
                Assert.Null(g.Find("LoadingDefault(Clone)"));
                // The log joins both waits, so the home module line may have been printed at any
                // point during the launch.
                Assert.Contains("[module] shave_home", log);
                // Title and role end at full scale, while the play button keeps animating: its
                // scale read now must differ from its scale 0.3 s later.
                Assert.Equal(1f, g.Find("Title").transform.localScale.x);
                Assert.Equal(1f, g.Find("Role").transform.localScale.x);
                Transform play = g.Find("HomeCanvas/BtnPlay").transform;
                Assert.True(play.gameObject.activeSelf);
                float scale = play.localScale.x;
                g.Run("wait 0.3");
                Assert.NotEqual(scale, play.localScale.x);
                Assert.NotNull(g.Find("MessengerHelper"));
            }
        }

        /// <summary>
        /// The shop opened from the bottom bar shows its full-version button and is destroyed on
        /// close, before play leads on to role select.
        /// </summary>
        [Fact]
        public void HomeShopOpensAndPlayLeadsToRoleSelect()
        {
            using (Harness g = new Harness())
            {
                g.Run("tap HomeCanvas/BottomButtons/BtnShop");
                Assert.True(g.Find("ShopFull(Clone)/Panel/BtnFullVersion").activeInHierarchy);
                g.Run("tap ShopFull(Clone)/Panel/BtnClose");
                Assert.Null(g.Find("ShopFull(Clone)"));
                g.ToRole();
                Assert.Equal("SceneRole", g.Scene);
            }
        }

        /// <summary>
        /// Tapping an unlocked role moves the highlight circle to that role's anchored position and
        /// stores the role in GameManager at once; after 3 s the map holds that role's model at the
        /// hair station.
        /// </summary>
        [Fact]
        public void UnlockedRoleIsHighlightedRememberedAndLeadsToTheMap()
        {
            using (Harness g = new Harness())
            {
                g.ToRole();
                g.Run("tap RoleCanvas/Areas/JustinBieber");
                RectTransform circle = g.Find("RoleCanvas/Circle").transform as RectTransform;
                Assert.True(circle.gameObject.activeSelf);
                Assert.Equal((g.Find("RoleCanvas/Areas/JustinBieber").transform as RectTransform).anchoredPosition, circle.anchoredPosition);
                Assert.Equal(GameManager.Role.JustinBieber, GameManager.Instance.RoleIndex);
                g.Run("wait 3");
                Assert.Equal("SceneMap", g.Scene);
                Assert.NotNull(g.Find("MapLayer/ModelHair/MapModelJustinBieber(Clone)"));
            }
        }

        [Fact]
        public void LockedRolePurchaseAnswersUnpaid()
        {
            using (Harness g = new Harness())
            {
                g.ToRole();
                g.Run("tap RoleCanvas/Areas/WillSmith");
                // The simple shop opened from a role keeps its levels button inactive.
                Assert.False(g.Find("ShopSimple(Clone)/Panel/BtnLevels").activeSelf);
                string log = g.Run("tap ShopSimple(Clone)/Panel/BtnCharacters");
                Assert.NotNull(g.Find("NetLoading(Clone)"));
                log += g.Run("wait 1");
                // Text from the tap and the wait is joined, because the unpaid answer arrives
                // while the network overlay is up.
                Assert.Contains("[store] purchase CHARACTERS: unpaid", log);
                Assert.Null(g.Find("ShopSimple(Clone)"));
                Assert.Null(g.Find("NetLoading(Clone)"));
                Assert.NotNull(g.Find("RoleCanvas/Areas/WillSmith/Lock"));
                // The role index is still the default one, because the locked role was never
                // taken.
                Assert.Equal(GameManager.Role.HarryStyles, GameManager.Instance.RoleIndex);

                // A purchase the store owns frees every role.
                PluginManager.Instance.store.MarkOwned("CHARACTERS");
                // A different locked role is used for this purchase, yet both lock children go, so
                // one owned purchase clears the locks on more than the role tapped.
                g.RunAll("tap RoleCanvas/Areas/OprahWinfrey", "tap ShopSimple(Clone)/Panel/BtnCharacters", "wait 1");
                Assert.Null(g.Find("RoleCanvas/Areas/WillSmith/Lock"));
                Assert.Null(g.Find("RoleCanvas/Areas/OprahWinfrey/Lock"));
            }
        }

        [Fact]
        public void WatchedVideoUnlocksARoleForGood()
        {
            using (Harness g = new Harness())
            {
                g.ToRole();
                // The video button and a 1.5 s wait remove the lock child before the restart.
                g.RunAll("tap RoleCanvas/Areas/WillSmith", "tap ShopSimple(Clone)/Panel/BtnVideo", "wait 1.5");
                Assert.Null(g.Find("RoleCanvas/Areas/WillSmith/Lock"));
                // Restart resets statics but keeps DataDir, so the unlock seen next must have come
                // back from saved data; the other role shows that only the watched role was freed.
                g.Restart();
                g.ToRole();
                Assert.Null(g.Find("RoleCanvas/Areas/WillSmith/Lock"));
                Assert.NotNull(g.Find("RoleCanvas/Areas/OprahWinfrey/Lock"));
                g.RunAll("tap RoleCanvas/Areas/WillSmith", "wait 3");
                Assert.Equal(GameManager.Role.WillSmith, GameManager.Instance.RoleIndex);
                Assert.Equal("SceneMap", g.Scene);

                // A button's own key prefix is the one its unlock is looked up under.
                UnlockManager.Instance.UnlockCharacterByVideo("Role_Extra");
                // The BaseButton is built at runtime and has its prefix and lock object set after
                // AddComponent. The key unlocked above is the prefix followed by this object's
                // name, Extra.
                GameObject extra = new GameObject("Extra");
                extra.AddComponent<Button>();
                BaseButton button = extra.AddComponent<BaseButton>();
                button._lockKeyPrefix = "Role_";
                button._itemLock = new GameObject("Lock");
                // A short wait is stepped before IsLock is asked, so the new components get a
                // frame to run before being queried.
                g.Run("wait 0.05");
                Assert.False(button.IsLock());
            }
        }

        [Fact]
        public void MapOpensOnlyUnlockedStationsAndZoomsIn()
        {
            using (Harness g = new Harness())
            {
                g.ToMap();
                // With UnlockLevelIndex at its default, only the beard cover is off, while the
                // hair and leg covers stay on.
                Assert.False(g.Find("MapLayer/CoverBeard").activeSelf);
                Assert.True(g.Find("MapLayer/CoverHair").activeSelf);
                Assert.True(g.Find("MapLayer/CoverLeg").activeSelf);
                // The default role's model is placed at the leg station, and the beard sign sits
                // at a nonzero z angle.
                Assert.NotNull(g.Find("MapLayer/ModelLeg/MapModelHarryStyles(Clone)"));
                Assert.NotEqual(0f, g.Find("MapLayer/SignBeard").transform.localEulerAngles.z);
                Transform layer = g.Find("MapLayer").transform;
                // A tap on the covered hair station does nothing visible: after 2.5 s the layer is
                // still at scale 1 and no loading is current.
                g.RunAll("tap MapLayer/EntryCanvas/Hair", "wait 2.5");
                Assert.Equal(1f, layer.localScale.x);
                Assert.Null(Loading._current);
                // The open beard station zooms the map layer to scale 2 within 1.2 s, and one
                // second later the current loading targets the beard scene.
                g.RunAll("tap MapLayer/EntryCanvas/Beard", "wait 1.2");
                Assert.Equal(2f, layer.localScale.x);
                g.Run("wait 1");
                Assert.Equal("SceneBeard", Loading._current._nextSceneName);
            }
        }

        [Fact]
        public void UnlockLevelIndexSurvivesARestart()
        {
            using (Harness g = new Harness())
            {
                // The index is set in memory only; after Restart it still reads 1, so it was
                // saved. At 1 the hair cover opens and the leg cover stays.
                GameManager.Instance.UnlockLevelIndex = 1;
                g.Restart();
                Assert.Equal(1, GameManager.Instance.UnlockLevelIndex);
                g.ToMap();
                Assert.False(g.Find("MapLayer/CoverHair").activeSelf);
                Assert.True(g.Find("MapLayer/CoverLeg").activeSelf);
            }
        }

        [Fact]
        public void MenuButtonsDoTheirJobs()
        {
            using (Harness g = new Harness())
            {
                // A tap and 0.6 s open the menu: mute slides to x 650 and map to y -130, checked
                // to one decimal. A second tap brings mute back to 0.
                g.RunAll("tap HomeCanvas/Menu/BtnMenu", "wait 0.6");
                Assert.Equal(650f, g.Find(H + "BtnMute").transform.localPosition.x, 1);
                Assert.Equal(-130f, g.Find(V + "BtnMap").transform.localPosition.y, 1);
                g.RunAll("tap HomeCanvas/Menu/BtnMenu", "wait 0.6");
                Assert.Equal(0f, g.Find(H + "BtnMute").transform.localPosition.x, 1);

                // More games is tapped twice, but the regex must find exactly one more-games line,
                // so only one of the two taps is logged.
                string log = g.RunAll("tap " + H + "BtnFacebook", "tap " + H + "BtnPrivacyPolicy", "tap " + V + "BtnMoreGame", "tap " + V + "BtnMoreGame");
                // Link buttons are checked through their printed url lines.
                Assert.Contains("[url] https://www.facebook.com/ellanix", log);
                Assert.Contains("[url] https://www.ellanix.com/privacy-policy/", log);
                Assert.Single(Regex.Matches(log, @"\[more games\]"));

                g.Run("tap " + H + "BtnRateUs");
                Assert.NotNull(g.Find("RateUs(Clone)"));
                g.Run("tap RateUs(Clone)/Panel/BtnCancel");
                Assert.Null(g.Find("RateUs(Clone)"));

                // Screenshot hides the menu at once and shows it again within 0.1 s, leaving
                // exactly one Screenshot_*.png in this test's own data folder.
                g.Run("tap " + H + "BtnScreenshot");
                Assert.False(g.Find("HomeCanvas/Menu").activeSelf);
                g.Run("wait 0.1");
                Assert.True(g.Find("HomeCanvas/Menu").activeSelf);
                Assert.Single(Directory.GetFiles(g.DataDir, "Screenshot_*.png"));

                g.Run("tap " + V + "BtnShop");
                Assert.NotNull(g.Find("ShopFull(Clone)"));
                g.Run("tap ShopFull(Clone)/Panel/BtnClose");

                // ResetOnClick is called directly here rather than through a tap, and it must
                // raise OnReset.
                ButtonManager menu = g.Get<ButtonManager>("HomeCanvas/Menu");
                bool reset = false;
                menu.OnReset.AddListener(() => reset = true);
                menu.ResetOnClick();
                Assert.True(reset);

                g.RunAll("tap " + V + "BtnMap", "wait 3");
                Assert.Equal("SceneMap", g.Scene);
                // The index is raised to 2 on the map. Cancelling the home prompt leaves it at 2;
                // confirming goes home and sets it back to 0.
                GameManager.Instance.UnlockLevelIndex = 2;
                g.RunAll("tap MapCanvas/Menu/SubMenuVertical/BtnHome", "tap TipBox(Clone)/Panel/BtnCancel");
                Assert.Equal(2, GameManager.Instance.UnlockLevelIndex);
                g.RunAll("tap MapCanvas/Menu/SubMenuVertical/BtnHome", "tap TipBox(Clone)/Panel/BtnOk", "wait 3");
                Assert.Equal("SceneHome", g.Scene);
                Assert.Equal(0, GameManager.Instance.UnlockLevelIndex);
            }
        }

        [Fact]
        public void MuteIsKept()
        {
            using (Harness g = new Harness())
            {
                // Once muted, a later shop tap prints no audio line. After Restart, both the mute
                // flag and the toggle's isOn come back from saved data.
                g.Run("tap " + H + "BtnMute");
                Assert.True(AudioManager.Instance.IsMute);
                Assert.DoesNotContain("[audio]", g.Run("tap HomeCanvas/BottomButtons/BtnShop"));
                g.Restart();
                Assert.True(AudioManager.Instance.IsMute);
                Assert.True(g.Get<Toggle>(H + "BtnMute").isOn);
            }
        }

        [Fact]
        public void InterstitialPausesTimeAndNoneOnceAdsAreRemoved()
        {
            using (Harness g = new Harness(false))
            {
                string log = string.Empty;
                // The test steps 0.1 s at a time, up to 60 steps or 6 s, and stops as soon as the
                // interstitial line appears. That way the time scale is read while the ad is still
                // up.
                for (int i = 0; i < 60 && !log.Contains("[ads] interstitial"); i++)
                    log += g.Run("wait 0.1");
                Assert.Contains("[ads] banner position 2720, 167", log);
                // The time scale is 0 while the interstitial shows and back at 1 after 1.1 s more.
                Assert.Equal(0f, Time.timeScale);
                g.Run("wait 1.1");
                Assert.Equal(1f, Time.timeScale);

                // The restart is made without launch, so the full version can be marked owned
                // before the launch runs. The home screen then loads with no interstitial and the
                // bottom shop button hidden.
                g.Restart(false);
                PluginManager.Instance.store.MarkOwned("FULL_VERSION");
                log = g.Run("wait 5");
                Assert.Contains("[module] shave_home", log);
                Assert.DoesNotContain("[ads] interstitial", log);
                Assert.False(g.Find("HomeCanvas/BottomButtons/BtnShop").activeSelf);
            }
        }

        [Fact]
        public void LoadingLoadsTheSceneThenFadesBeforeOnRemoved()
        {
            using (Harness g = new Harness())
            {
                List<string> order = new List<string>();
                // A custom Loading prefab is instantiated by hand with a target scene. Its events
                // must fire in order: start while home is still active, end once the role scene is
                // active, and removed after the background alpha has reached 0.
                Loading loading = Object.Instantiate(Resources.Load<Loading>("LoadingCustom"));
                loading._nextSceneName = "SceneRole";
                Image background = loading.transform.Find("Background").GetComponent<Image>();
                loading.OnLoadStart += l => order.Add("start " + g.Scene);
                loading.OnLoadEnd += l => order.Add("end " + g.Scene);
                loading.OnRemoved += l => order.Add("removed alpha " + background.color.a);
                string log = g.Run("wait 3");
                Assert.Equal(new[] { "start SceneHome", "end SceneRole", "removed alpha 0" }, order);
                // Afterwards no loading is current, the clone is destroyed and the role module
                // line has been printed.
                Assert.Null(Loading._current);
                Assert.Null(g.Find("LoadingCustom(Clone)"));
                Assert.Contains("[module] shave_role", log);
            }
        }

        [Fact]
        public void SmallParts()
        {
            using (Harness g = new Harness())
            {
                // Two Show calls are followed by one Remove with a 0.5 s delay. At 0.2 s an
                // overlay is still there, with the main camera as its canvas camera, and by 0.6 s
                // it is gone, so one Remove clears both Shows.
                NetLoading.Show();
                NetLoading.Show();
                NetLoading.Remove(0.5f);
                g.Run("wait 0.2");
                GameObject overlay = g.Find("NetLoading(Clone)");
                Assert.NotNull(overlay);
                Assert.Same(Camera.main, overlay.GetComponent<Canvas>().worldCamera);
                g.Run("wait 0.4");
                Assert.Null(g.Find("NetLoading(Clone)"));

                GameObject title = g.Find("Title");
                GameObject clicked = null;
                bool onUi = false;
                EventTriggerListener listener = EventTriggerListener.Get(title);
                // A second Get on the same object must return the same listener rather than add
                // another.
                Assert.Same(listener, EventTriggerListener.Get(title));
                listener.OnClick += (o, e) => clicked = o;
                // IsOnUGUI is true inside the down callback, during the tap, but false once the
                // tap command has finished.
                listener.OnDown += (o, e) => onUi = InputController.IsOnUGUI();
                g.Run("tap Title");
                Assert.Same(title, clicked);
                Assert.True(onUi);
                Assert.False(InputController.IsOnUGUI());

                // A scaler with a reference canvas brings a layer scaled by 5 back to 1 after one
                // short wait, to 3 decimals.
                Native2DLayerScaler layer = new GameObject("Layer").AddComponent<Native2DLayerScaler>();
                layer.transform.localScale = Vector3.one * 5;
                layer._referenceCanvas = g.Get<CanvasScaler>("HomeCanvas");
                // The mark's position of (1, 2, 0) is in place before the wait; ResetTransform
                // later restores it after the move to (5, 5, 0).
                TransformInfoMark mark = new GameObject("Mark").AddComponent<TransformInfoMark>();
                mark.transform.localPosition = new Vector3(1, 2, 0);
                g.Run("wait 0.05");
                Assert.Equal(1f, layer.transform.localScale.x, 3);
                mark.transform.localPosition = new Vector3(5, 5, 0);
                mark.ResetTransform();
                Assert.Equal(new Vector3(1, 2, 0), mark.transform.localPosition);

                // After the move to role select, MessengerHelper is still present while the
                // runtime Layer object is gone.
                g.RunAll("tap HomeCanvas/BtnPlay", "wait 3");
                Assert.NotNull(g.Find("MessengerHelper"));
                Assert.Null(g.Find("Layer"));
            }
        }
    }
}
