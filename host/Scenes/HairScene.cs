using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>SceneHair and its prefabs, as the scene files would hold them.</summary>
    public static class HairScene
    {
        public static readonly string[] Roles = { "DonaldTrump", "JustinBieber", "HarryStyles", "WillSmith", "OprahWinfrey", "ScarlettJohansson" };

        const string BubblePrefab = "HairScene/Bubble";

        /// <summary>The model's place in the world; its hair's centre shows at screen (384, 902).</summary>
        public const float ViewY = 1.0f;
        public const float HairY = 1.2f;

        /// <summary>Seconds the shower and the dryer take from their first touch, and the comb's stay.</summary>
        public const float ShowerTime = 1f;
        public const float DryerTime = 1f;
        public const float CombTime = 0.5f;

        public static void Register()
        {
            SceneManager.RegisterScene("SceneHair", BuildScene);
            foreach (string role in Roles)
                Resources.RegisterPrefab("HairModel/" + role, BuildModel);
            Station.SpritePrefab(BubblePrefab, 0.4f);
        }

        /// <summary>
        /// HairModel/{role}: body, the hair's states (dry, wet, water, clean, and the combed hair in
        /// Front drawn through the dye painters), the locks the scissors cut, the side hair the
        /// scraper takes, the shampoo's bubble container and the face. Model units; the hair sits at
        /// (0, HairY).
        /// </summary>
        static void BuildModel(GameObject root)
        {
            Build.Sprite(root, "Body");

            GameObject hair = Build.Go("Hair", root, 0, HairY);
            Build.Sprite(hair, "Dry", 0, 0, "DryHair", 2.4f, 1.6f);
            Build.Sprite(hair, "Wet", 0, 0, "WetHair", 2.4f, 1.6f).enabled = false;
            Build.Sprite(hair, "Water").enabled = false;
            Build.Sprite(hair, "Clean").enabled = false;

            GameObject front = Build.Go("Front", hair);
            Station.Painter(front, "MainPainter", 0, 0, true).GetComponent<SpriteRenderer>().enabled = false;
            Station.Painter(front, "TempPainter", 0, 0, false);

            Station.Marks(hair, "Messy", "MessyHair", 0.3f, 0.3f,
                new Vector2(-0.9f, -0.5f), new Vector2(-0.4f, 0.6f), new Vector2(0.4f, 0.6f), new Vector2(0.9f, -0.5f));
            Station.Marks(hair, "Side", "SideHair", 0.4f, 0.8f, new Vector2(-1.4f, -0.9f), new Vector2(1.4f, -0.9f));

            Station.BubbleContainer(hair, 0, 0, new Vector2(30, 30), new Vector2(-1f, -0.6f), new Vector2(1f, 0.6f), new Vector2(0.4f, 0.4f));
            Station.FaceParts(root, 0, 0.3f);
        }

        static void BuildScene()
        {
            Build.SceneBasics();

            GameObject managerGo = Build.Go("SceneHairManager");
            SceneHairManager manager = managerGo.AddComponent<SceneHairManager>();
            HairModelLink link = managerGo.AddComponent<HairModelLink>();

            GameObject view = Build.Go("View", null, 0, ViewY);
            HairViewController viewController = view.AddComponent<HairViewController>();
            HairDye hairDye = view.AddComponent<HairDye>();
            ModelEmotion face = Station.Face(view);
            viewController._modelEmotion = face;

            Canvas canvas = Build.Canvas("Canvas");
            view.AddComponent<Native2DLayerScaler>()._referenceCanvas = canvas.GetComponent<CanvasScaler>();
            HairCanvasController canvasController = canvas.gameObject.AddComponent<HairCanvasController>();
            StationBench bench = Station.Bench(canvas.gameObject, 4, canvasController.ChangePage);

            ButtonManager menu = Build.Menu(bench.TopLeft.gameObject, manager, 0, 0);

            // Page 0: wash.
            Image hand = Station.Hidden(canvas.gameObject, "Hand", 0, 0);
            StationTool shampoo = Shampoo(bench.Pages[0], manager, hand);
            StationTool shower = Shower(bench.Pages[0], manager, face, shampoo.Root.GetComponent<BubbleTool>());
            // Page 1: dry.
            StationTool dryer = Dryer(bench.Pages[1], manager, face);
            // Page 2: comb and cut.
            StationTool comb = Comb(bench.Pages[2], manager, face, canvasController);
            StationTool scissors = Scissors(bench.Pages[2], manager, face);
            StationTool scraper = Scraper(bench.Pages[2], manager, face);
            // Page 3: the dyes, red, green, blue, purple.
            StationTool[] dyes = new StationTool[4];
            string[] dyeNames = { "DyeRed", "DyeGreen", "DyeBlue", "DyePurple" };
            for (int i = 0; i < dyes.Length; i++)
                dyes[i] = Dye(bench.Pages[3], dyeNames[i], i, -270 + i * 180, manager, face, hairDye);

            canvasController._pageViewController = bench.Controller;
            canvasController._pageView = bench.PageView;
            canvasController._pageContent = bench.Content;
            canvasController._pageViewBlockLayer = bench.BlockLayer;
            canvasController._btnPageView = bench.BtnPageView;
            canvasController._benchBg = bench.Bg.gameObject;
            canvasController._tipAction = bench.TipAction.gameObject;
            canvasController._thinkTipBg = Station.Hint(canvas.gameObject, "ThinkTipBg", 230, 420, 200, 160);
            canvasController._thinkTipComb = Station.Hint(canvas.gameObject, "ThinkTipComb", 230, 430, 80, 100);
            canvasController._thinkTipDryer = Station.Hint(canvas.gameObject, "ThinkTipDryer", 230, 430, 80, 100);
            canvasController._arrayToolDye = new GameObject[dyes.Length];
            for (int i = 0; i < dyes.Length; i++)
                canvasController._arrayToolDye[i] = dyes[i].Root;
            canvasController._toolHairDryer = dryer.Root.GetComponent<ToolHairDryer>();
            canvasController._toolComb = comb.Root.GetComponent<ToolComb>();
            canvasController._arrayToolWash = new GameObject[] { shower.Root, dryer.Root };

            link._toolShampoo = shampoo.Root;
            link._toolShower = shower.Root;
            link._toolHairDryer = dryer.Root;
            link._toolScissors = scissors.Root;
            link._toolComb = comb.Root;
            link._toolScraper = scraper.Root;
            link._toolDyeRed = dyes[0].Root;
            link._toolDyeGreen = dyes[1].Root;
            link._toolDyeBlue = dyes[2].Root;
            link._toolDyePurple = dyes[3].Root;

            Station.Finish(bench, manager.GoNextScene);

            manager._canvasController = canvasController;
            manager._viewController = viewController;
            manager._btnShop = menu._btnShop;
            manager._btnMoreGame = menu._btnMoreGame;
            manager._btnCamera = menu._btnScreenshot;
            // The dyes are not among the locked tools: the comb frees them.
            manager._lockItemHandler = Station.LevelLock(bench, manager.UnlockLevel, shampoo, shower, dryer, comb, scissors, scraper);
            manager._btnTopLeft = bench.TopLeft;
            manager._btnTopRight = bench.TopRight;
            manager._toolBench = bench.Root;
            manager._benchBg = bench.Bg;
            manager._tipAction = bench.TipAction;
            // Slots 0 and 1 are the role's body and hair (set by ActionBeforePreload).
            manager._listPreLoadTexture = Build.Preload("", "", "Beard/UI/panel.png");
        }

        static void EyesWhileUsed(BaseTool tool, ModelEmotion face)
        {
            tool.OnToolStart.AddListener(() => face.SetShowEyeMove(true));
            tool.OnToolEnd.AddListener(() => face.SetShowEyeMove(false));
        }

        /// <summary>Hands the trigger's hovering over the hair, and its leaving it, to the tool's handlers.</summary>
        static void HairArea(CollisionTriggerTool trigger, System.Action<CollisionTriggerTool> over, UnityEngine.Events.UnityAction outOf)
        {
            trigger.OnHonverCollisions.AddListener(() => over(trigger));
            trigger.OnHonverOutCollisions.AddListener(outOf);
        }

        /// <summary>Shampoo: a tap takes it up, then the hand foams the hair where the finger moves.</summary>
        static StationTool Shampoo(RectTransform page, GameSceneManager manager, Image hand)
        {
            StationTool t = Station.Tool(page, "Shampoo", -200);
            BubbleTool bubble = Station.Bubble(t, manager, hand, BubblePrefab);
            bubble._randomScale = 0.1f;
            return t;
        }

        /// <summary>Shower: wets the dry hair it runs over and rinses the foam off.</summary>
        static StationTool Shower(RectTransform page, GameSceneManager manager, ModelEmotion face, BubbleTool shampoo)
        {
            StationTool t = Station.Tool(page, "Shower", 200);
            CollisionTriggerTool trigger = Station.Trigger(t, manager, 0);
            BubbleCleanTool clean = Station.Clean(t, manager, shampoo, 0);
            clean._cleanRadius = 0.5f;
            ToolHairWet wet = t.Root.AddComponent<ToolHairWet>();
            wet._targetTriggerTime = ShowerTime;
            HairArea(trigger, wet.OnHairAreaTrigger, wet.OnHairAreaOutTrigger);
            clean.OnCleanDone.AddListener(() => face.SetShowHappy(true));
            wet.OnTriggerDone.AddListener(() => face.SetShowHappy(true));
            EyesWhileUsed(trigger, face);
            return t;
        }

        /// <summary>Dryer: dries the wet hair it blows on; the hot air shows while it is held.</summary>
        static StationTool Dryer(RectTransform page, GameSceneManager manager, ModelEmotion face)
        {
            StationTool t = Station.Tool(page, "HairDryer", 0);
            CollisionTriggerTool trigger = Station.Trigger(t, manager, 0);
            ToolHairDryer dryer = t.Root.AddComponent<ToolHairDryer>();
            dryer._targetTriggerTime = DryerTime;
            dryer._effect = t.Part("Effect", 0, 90, 80, 60);
            dryer._effect.enabled = false;
            HairArea(trigger, dryer.OnHairAreaTrigger, dryer.OnHairAreaOutTrigger);
            trigger.OnToolStart.AddListener(() => dryer.SetEffectShow(true));
            trigger.OnToolEnd.AddListener(() => dryer.SetEffectShow(false));
            dryer.OnTriggerDone.AddListener(() => face.SetShowHappy(true));
            EyesWhileUsed(trigger, face);
            return t;
        }

        /// <summary>Comb: a stay over the dry hair combs it; then the dyes may be used.</summary>
        static StationTool Comb(RectTransform page, GameSceneManager manager, ModelEmotion face, HairCanvasController canvas)
        {
            StationTool t = Station.Tool(page, "Comb", -240);
            CollisionTriggerTool trigger = Station.Trigger(t, manager, 0);
            ToolComb comb = t.Root.AddComponent<ToolComb>();
            comb._targetTriggerTime = CombTime;
            HairArea(trigger, comb.OnHairAreaTrigger, comb.OnHairAreaOutTrigger);
            // Letting go of the comb leaves the hair as well.
            trigger.OnToolEnd.AddListener(comb.OnHairAreaOutTrigger);
            comb.OnTriggerDone.AddListener(() => canvas.SetDyeEnabled(true));
            comb.OnTriggerDone.AddListener(() => face.SetShowHappy(true));
            EyesWhileUsed(trigger, face);
            return t;
        }

        static StationTool Scissors(RectTransform page, GameSceneManager manager, ModelEmotion face)
        {
            StationTool t = Station.Tool(page, "Scissors", 0);
            CollisionTriggerTool trigger = Station.Trigger(t, manager, 1);
            ToolHairMessy messy = t.Root.AddComponent<ToolHairMessy>();
            trigger.OnHonverCollisions.AddListener(() => messy.OnMessyTrigger(trigger));
            Station.Scissors(t, trigger);
            EyesWhileUsed(trigger, face);
            return t;
        }

        static StationTool Scraper(RectTransform page, GameSceneManager manager, ModelEmotion face)
        {
            StationTool t = Station.Tool(page, "Scraper", 240);
            CollisionTriggerTool trigger = Station.Trigger(t, manager, 1);
            ToolHairSide side = t.Root.AddComponent<ToolHairSide>();
            trigger.OnHonverCollisions.AddListener(() => side.OnHairSideTrigger(trigger));
            // The blade on the side hurts; the eyes are left to show it.
            trigger.OnHonverCollisions.AddListener(face.InsertSad);
            Station.Scraper(t, trigger);
            return t;
        }

        /// <summary>A dye: taking it up loads its colour (Hair/Dye/{role}/{index}.png), a stroke paints it on the combed hair.</summary>
        static StationTool Dye(RectTransform page, string name, int index, float x, GameSceneManager manager, ModelEmotion face, HairDye hairDye)
        {
            StationTool t = Station.Tool(page, name, x);
            ScribbleTool scribble = Station.Scribble<ScribbleTool>(t, manager, ScribbleTool.ScribbleType.Replace, 2);
            // The dyed hair stays when the page is left.
            scribble._isKeepStatus = true;
            ToolDye dye = t.Root.AddComponent<ToolDye>();
            dye._hairDye = hairDye;
            scribble.OnToolPreStart.AddListener(() => dye.UpdateHairColor(index));
            EyesWhileUsed(scribble, face);
            return t;
        }
    }
}
