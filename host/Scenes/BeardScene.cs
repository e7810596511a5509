using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>SceneBeard and its prefabs, as the scene files would hold them.</summary>
    public static class BeardScene
    {
        public static readonly string[] Roles = { "DonaldTrump", "JustinBieber", "HarryStyles", "WillSmith", "OprahWinfrey", "ScarlettJohansson" };

        const string BubblePrefab = "BeardScene/Bubble";
        const string BandAidPrefab = "BeardScene/BandAid";
        const string CreamPrefab = "BeardScene/Cream";

        /// <summary>The model's place in the world: the beard's centre shows at screen (384, 782).</summary>
        public const float ViewY = 1.6f;
        public const float BeardY = -0.6f;

        public static void Register()
        {
            SceneManager.RegisterScene("SceneBeard", BuildScene);
            foreach (string role in Roles)
                Resources.RegisterPrefab("BeardModel/" + role, BuildModel);
            Resources.RegisterPrefab("Particle/BeardOpening", root => root.AddComponent<Particle2DSystem>());
            Station.SpritePrefab(BubblePrefab, 0.4f);
            Station.SpritePrefab(CreamPrefab, 0.3f);
            Resources.RegisterPrefab(BandAidPrefab, root =>
            {
                Build.Sprite(root, "Normal");
                Build.Sprite(root, "Flip");
                root.transform.localScale = new Vector3(0.3f, 0.3f, 1);
            });
        }

        /// <summary>
        /// BeardModel/{role}: body, hair, three beard layers drawn through painters, the tagged marks
        /// the tools hover (Messy, Red, Scar, Fur; Red and Scar hidden until a blade shows them), the
        /// bubble container and the face. Beard-local units; the beard sits at (0, BeardY).
        /// </summary>
        static void BuildModel(GameObject root)
        {
            Build.Sprite(root, "Body");
            Build.Sprite(Build.Go("Hair", root, 0, 1.2f), "Front");

            GameObject beard = Build.Go("Beard", root, 0, BeardY);
            Station.Painter(beard, "Bottom", 0, 0, true);
            Station.Painter(beard, "Middle", 0, 0, true);
            Station.Painter(beard, "Front", 0, 0, true);

            Marks(beard, "Messy", "MessyBeard", true, new Vector2(-0.8f, -0.4f), new Vector2(-0.4f, -0.8f), new Vector2(0.4f, -0.8f), new Vector2(0.8f, -0.4f));
            Marks(beard, "Red", "ScarBeard", false, new Vector2(-0.8f, 0.4f), new Vector2(0.8f, 0.4f));
            Marks(beard, "Scar", "ScarBeard", false, new Vector2(-0.4f, 0f), new Vector2(0.4f, 0f));
            Marks(beard, "Fur", "FurBeard", true, new Vector2(-0.3f, 0.8f), new Vector2(0.3f, 0.8f));

            Station.BubbleContainer(beard, 0, 0, new Vector2(30, 30), new Vector2(-0.8f, -0.8f), new Vector2(0.8f, 0.8f), new Vector2(0.4f, 0.4f));
            Station.FaceParts(root, 0, 0.9f);
        }

        static void Marks(GameObject beard, string group, string tag, bool shown, params Vector2[] places)
        {
            GameObject container = Build.Go(group, beard);
            for (int i = 0; i < places.Length; i++)
            {
                SpriteRenderer sr = Build.Sprite(container, group + i, places[i].x, places[i].y, tag, 0.3f, 0.3f);
                sr.enabled = shown;
                sr.gameObject.AddComponent<TransformInfoMark>();
            }
        }

        static void BuildScene()
        {
            Build.SceneBasics();

            GameObject managerGo = Build.Go("SceneBeardManager");
            SceneBeardManager manager = managerGo.AddComponent<SceneBeardManager>();
            BeardModelLink link = managerGo.AddComponent<BeardModelLink>();

            GameObject view = Build.Go("View", null, 0, ViewY);
            BeardViewController viewController = view.AddComponent<BeardViewController>();
            ModelEmotion face = Station.Face(view);
            viewController._modelEmotion = face;

            Canvas canvas = Build.Canvas("Canvas");
            BeardCanvasController canvasController = canvas.gameObject.AddComponent<BeardCanvasController>();
            StationBench bench = Station.Bench(canvas.gameObject, 3, canvasController.ChangePage);

            ButtonManager menu = Build.Menu(bench.TopLeft.gameObject, manager, 0, 0);

            // Page 0: the hair cutters.
            StationTool scissors = Scissors(bench.Pages[0], manager, face);
            StationTool electricShaver = ElectricShaver(bench.Pages[0], manager, face);
            StationTool electricShaverRound = ElectricShaverRound(bench.Pages[0], manager, face);
            StationTool forceps = Forceps(bench.Pages[0], manager, face);

            // Page 1: foam, razor, scraper.
            Image hand = Build.Image(canvas.gameObject, "Hand", 0, 0, 100, 100);
            hand.gameObject.SetActive(false);
            StationTool bubble = Bubble(bench.Pages[1], manager, hand);
            StationTool shaver = Shaver(bench.Pages[1], manager, face, canvasController, bubble.Root.GetComponent<BubbleTool>());
            StationTool scraper = Scraper(bench.Pages[1], manager, face);

            // Page 2: the treatments and the beard grower.
            StationTool woundplast = Woundplast(bench.Pages[2], manager, face);
            StationTool unguent = Unguent(bench.Pages[2], manager, face);
            StationTool afterShave = AfterShave(bench.Pages[2], manager, face);
            StationTool growBeard = GrowBeard(bench.Pages[2], manager, face);

            Image thinkTipBg = Station.Hint(canvas.gameObject, "ThinkTipBg", 230, 330, 200, 160);
            Image thinkTipBubble = Station.Hint(canvas.gameObject, "ThinkTipBubble", 230, 340, 80, 100);
            Station.Hint(thinkTipBubble.gameObject, "Cap", 0, 60, 50, 30);

            canvasController._pageViewController = bench.Controller;
            canvasController._pageView = bench.PageView;
            canvasController._pageContent = bench.Content;
            canvasController._pageViewBlockLayer = bench.BlockLayer;
            canvasController._btnPageView = bench.BtnPageView;
            canvasController._benchBg = bench.Bg.gameObject;
            canvasController._tipAction = bench.TipAction.gameObject;
            canvasController._thinkTipBg = thinkTipBg;
            canvasController._thinkTipBubble = thinkTipBubble;
            canvasController._bubbleTool = bubble.Root.GetComponent<BubbleTool>();

            link._toolGrowBeard = growBeard.Root;
            link._toolScraper = scraper.Root;
            link._toolElectricShaverRound = electricShaverRound.Root;
            link._toolScissors = scissors.Root;
            link._toolShaver = shaver.Root;
            link._toolElectricShaver = electricShaver.Root;
            link._toolBubble = bubble.Root;
            link._toolWoundplast = woundplast.Root;
            link._toolForceps = forceps.Root;
            link._toolUnguent = unguent.Root;
            link._toolAfterShave = afterShave.Root;

            Station.Finish(bench, manager.GoNextScene);

            manager._canvasController = canvasController;
            manager._viewController = viewController;
            manager._btnShop = menu._btnShop;
            manager._btnMoreGame = menu._btnMoreGame;
            manager._btnCamera = menu._btnScreenshot;
            manager._lockItemHandler = Station.LevelLock(bench, manager.UnlockLevel,
                scissors, electricShaver, electricShaverRound, forceps, bubble, shaver, scraper, woundplast, unguent, afterShave, growBeard);
            manager._btnTopLeft = bench.TopLeft;
            manager._btnTopRight = bench.TopRight;
            manager._toolBench = bench.Root;
            manager._benchBg = bench.Bg;
            manager._tipAction = bench.TipAction;
            // Slots 0, 1, 3 and 4 are the role's body, hair and beards (set by ActionBeforePreload).
            manager._listPreLoadTexture = Build.Preload("", "", "Beard/UI/panel.png", "", "");
        }

        /// <summary>Once the tool is taken up, the eyes follow the touch.</summary>
        static void Watch(BaseTool tool, ModelEmotion face)
        {
            tool.OnToolStart.AddListener(() => face.SetShowEyeMove(true));
        }

        static T Scribble<T>(StationTool t, GameSceneManager manager, ScribbleTool.ScribbleType type, int painters) where T : ScribbleTool
        {
            T tool = t.Add<T>(manager);
            tool._scribbleMode = ScribbleTool.ScribbleMode.DragTool;
            tool._scribbleType = type;
            tool._arrayPainter = new RenderTexturePainter[painters];
            return tool;
        }

        static CollisionTriggerTool Trigger(StationTool t, GameSceneManager manager, int containers)
        {
            CollisionTriggerTool tool = t.Add<CollisionTriggerTool>(manager);
            tool._arrayCollidersContainer = new Transform[containers];
            return tool;
        }

        static StationTool Scissors(RectTransform page, GameSceneManager manager, ModelEmotion face)
        {
            StationTool t = Station.Tool(page, "Scissors", -270);
            CollisionTriggerTool trigger = Trigger(t, manager, 1);
            ToolBeardMessy messy = t.Root.AddComponent<ToolBeardMessy>();
            ToolScissors scissors = t.Root.AddComponent<ToolScissors>();
            scissors._left = t.Part("Left", -20, 0).rectTransform;
            scissors._right = t.Part("Right", 20, 0).rectTransform;
            trigger.OnHonverCollisions.AddListener(() => messy.OnMessyTrigger(trigger));
            trigger.OnHonverCollisions.AddListener(() => scissors.OnMessyTrigger(trigger));
            trigger.OnToolStart.AddListener(() => scissors.SetPickup(true));
            trigger.OnToolEnd.AddListener(() => scissors.SetPickup(false));
            Watch(trigger, face);
            return t;
        }

        static StationTool ElectricShaver(RectTransform page, GameSceneManager manager, ModelEmotion face)
        {
            StationTool t = Station.Tool(page, "ElectricShaver", -90);
            Scribble<ScribbleTool>(t, manager, ScribbleTool.ScribbleType.Erase, 1);
            CollisionTriggerTool trigger = Trigger(t, manager, 1);
            ToolBeardMessy messy = t.Root.AddComponent<ToolBeardMessy>();
            ToolElectricShaver shaver = t.Root.AddComponent<ToolElectricShaver>();
            shaver._shaver = t.Part("Shaver", 0, 20).rectTransform;
            trigger.OnHonverCollisions.AddListener(() => messy.OnMessyTrigger(trigger));
            trigger.OnToolStart.AddListener(() => shaver.SetShock(true));
            trigger.OnToolEnd.AddListener(() => shaver.SetShock(false));
            Watch(trigger, face);
            return t;
        }

        static StationTool ElectricShaverRound(RectTransform page, GameSceneManager manager, ModelEmotion face)
        {
            StationTool t = Station.Tool(page, "ElectricShaverRound", 90);
            ScribbleTool scribble = Scribble<ScribbleTool>(t, manager, ScribbleTool.ScribbleType.Erase, 2);
            ToolElectricShaver shaver = t.Root.AddComponent<ToolElectricShaver>();
            shaver._shaver = t.Part("Shaver", 0, 20).rectTransform;
            scribble.OnToolStart.AddListener(() => shaver.SetShock(true));
            scribble.OnToolEnd.AddListener(() => shaver.SetShock(false));
            Watch(scribble, face);
            return t;
        }

        static StationTool Forceps(RectTransform page, GameSceneManager manager, ModelEmotion face)
        {
            StationTool t = Station.Tool(page, "Forceps", 270);
            CollisionTriggerTool trigger = Trigger(t, manager, 1);
            ToolBeardFur fur = t.Root.AddComponent<ToolBeardFur>();
            ToolForceps forceps = t.Root.AddComponent<ToolForceps>();
            forceps._state1 = t.Part("State1");
            forceps._state2 = t.Part("State2");
            forceps._state2.enabled = false;
            trigger.OnHonverCollisions.AddListener(() => fur.OnFurTrigger(trigger));
            trigger.OnHonverCollisions.AddListener(() => forceps.OnFurTrigger(trigger));
            forceps.OnTriggerAction.AddListener(face.InsertSad);
            Watch(trigger, face);
            return t;
        }

        static StationTool Bubble(RectTransform page, GameSceneManager manager, Image hand)
        {
            StationTool t = Station.Tool(page, "Bubble", -240);
            BubbleTool bubble = t.Add<BubbleTool>(manager);
            bubble._hand = hand;
            // The scene's own check data until the model's is linked.
            bubble._checkData = ScriptableObject.CreateInstance<ScribbleCheckData>();
            bubble._bubblePrefab = Resources.Load<GameObject>(BubblePrefab).transform;
            ToolBottleWithCap bottle = t.Image.gameObject.AddComponent<ToolBottleWithCap>();
            bottle._cap = t.Part("Cap", 0, 60, 60, 30).rectTransform;
            bubble.OnToolStart.AddListener(() => bottle.SetBottleUsing(true));
            bubble.OnToolEnd.AddListener(() => bottle.SetBottleUsing(false));
            return t;
        }

        static StationTool Shaver(RectTransform page, GameSceneManager manager, ModelEmotion face, BeardCanvasController canvas, BubbleTool bubble)
        {
            StationTool t = Station.Tool(page, "Shaver", 0);
            Scribble<ScribbleTool>(t, manager, ScribbleTool.ScribbleType.Erase, 1);
            CollisionTriggerTool trigger = Trigger(t, manager, 2);
            BubbleCleanTool clean = t.Add<BubbleCleanTool>(manager);
            clean._bubbleTools = new BubbleTool[] { bubble };
            clean._painterCanvas = new RenderTexturePainter[0];
            ToolScar scar = t.Root.AddComponent<ToolScar>();
            scar._isShow = true;
            trigger.OnHonverCollisions.AddListener(() => scar.OnScarTrigger(trigger));
            trigger.OnHonverCollisions.AddListener(face.InsertSad);
            trigger.OnToolStart.AddListener(() => canvas.ShowBubbleTip(true));
            trigger.OnToolEnd.AddListener(() => canvas.ShowBubbleTip(false));
            clean.OnCleanDone.AddListener(() => face.SetShowHappy(true));
            Watch(trigger, face);
            return t;
        }

        static StationTool Scraper(RectTransform page, GameSceneManager manager, ModelEmotion face)
        {
            StationTool t = Station.Tool(page, "Scraper", 240);
            Scribble<ScribbleTool>(t, manager, ScribbleTool.ScribbleType.Erase, 3);
            CollisionTriggerTool trigger = Trigger(t, manager, 3);
            ToolBeardMessy messy = t.Root.AddComponent<ToolBeardMessy>();
            ToolScar scar = t.Root.AddComponent<ToolScar>();
            ToolScraper scraper = t.Root.AddComponent<ToolScraper>();
            scraper._handle = t.Part("Handle", 0, -30, 30, 80).rectTransform;
            scraper._blade = t.Part("Blade", 0, 30, 80, 20).rectTransform;
            trigger.OnHonverCollisions.AddListener(() => messy.OnMessyTrigger(trigger));
            trigger.OnHonverCollisions.AddListener(() => scar.OnScarTrigger(trigger));
            trigger.OnToolStart.AddListener(() => scraper.SetUse(true));
            trigger.OnToolEnd.AddListener(() => scraper.SetUse(false));
            Watch(trigger, face);
            return t;
        }

        static StationTool Woundplast(RectTransform page, GameSceneManager manager, ModelEmotion face)
        {
            StationTool t = Station.Tool(page, "Woundplast", -270);
            CollisionTriggerTool trigger = Trigger(t, manager, 1);
            ToolFixScar fix = t.Root.AddComponent<ToolFixScar>();
            fix._prefabBandAid = Resources.Load<GameObject>(BandAidPrefab);
            trigger.OnHonverCollisions.AddListener(() => fix.OnScarTrigger(trigger));
            // The plaster in hand, hidden once stuck on, is shown again for the next one.
            Image plaster = t.Image;
            trigger.OnToolEnd.AddListener(() => plaster.enabled = true);
            trigger.OnToolEnd.AddListener(() => face.SetShowHappy(true));
            return t;
        }

        static StationTool Unguent(RectTransform page, GameSceneManager manager, ModelEmotion face)
        {
            StationTool t = Station.Tool(page, "Unguent", -90);
            CollisionTriggerTool trigger = Trigger(t, manager, 1);
            ToolFixRed fix = t.Root.AddComponent<ToolFixRed>();
            fix._prefabCream = Resources.Load<GameObject>(CreamPrefab);
            ToolBottleWithCap bottle = t.Image.gameObject.AddComponent<ToolBottleWithCap>();
            bottle._cap = t.Part("Cap", 0, 60, 60, 30).rectTransform;
            trigger.OnHonverCollisions.AddListener(() => fix.OnRedTrigger(trigger));
            trigger.OnToolStart.AddListener(() => bottle.SetCreamBottleUsing(true));
            trigger.OnToolEnd.AddListener(() => bottle.SetCreamBottleUsing(false));
            trigger.OnToolEnd.AddListener(() => face.SetShowHappy(true));
            return t;
        }

        static StationTool AfterShave(RectTransform page, GameSceneManager manager, ModelEmotion face)
        {
            StationTool t = Station.Tool(page, "AfterShave", 90);
            CollisionTriggerTool trigger = Trigger(t, manager, 2);
            // One splash of lotion a drag.
            trigger._isSendHoverEventOnce = true;
            ToolAfterShave lotion = t.Root.AddComponent<ToolAfterShave>();
            lotion._prefabCream = Resources.Load<GameObject>(CreamPrefab);
            ToolBottleWithCap bottle = t.Image.gameObject.AddComponent<ToolBottleWithCap>();
            bottle._cap = t.Part("Cap", 0, 60, 60, 30).rectTransform;
            trigger.OnHonverCollisions.AddListener(() => lotion.OnAreaTrigger(trigger));
            trigger.OnToolStart.AddListener(() => bottle.SetBottleUsing(true));
            trigger.OnToolEnd.AddListener(() => bottle.SetBottleUsing(false));
            trigger.OnToolEnd.AddListener(() => face.SetShowHappy(true));
            return t;
        }

        static StationTool GrowBeard(RectTransform page, GameSceneManager manager, ModelEmotion face)
        {
            StationTool t = Station.Tool(page, "GrowBeard", 270);
            ScribbleTool scribble = Scribble<ScribbleTool>(t, manager, ScribbleTool.ScribbleType.Scribble, 3);
            // What it grows back stays when the page is left.
            scribble._isKeepStatus = true;
            CollisionTriggerTool trigger = Trigger(t, manager, 4);
            ToolBeardMessy messy = t.Root.AddComponent<ToolBeardMessy>();
            messy._isCut = false;
            ToolBeardFur fur = t.Root.AddComponent<ToolBeardFur>();
            fur._isCut = false;
            ToolScar scar = t.Root.AddComponent<ToolScar>();
            scar._isShow = false;
            trigger.OnHonverCollisions.AddListener(() => messy.OnMessyTrigger(trigger));
            trigger.OnHonverCollisions.AddListener(() => fur.OnFurTrigger(trigger));
            trigger.OnHonverCollisions.AddListener(() => scar.OnScarTrigger(trigger));
            Watch(trigger, face);
            return t;
        }
    }
}
