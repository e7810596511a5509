/*
 * Sets up the beard-shaving scene: it registers the scene builder, one model prefab per role and
 * the particle, foam, cream and band-aid prefabs, and builds them in code when asked. BuildModel
 * gives every role the same layout of body, hair, painted beard layers, tagged marks, a bubble
 * container and face parts. BuildScene makes the camera, a manager object, a view holding the
 * face, and a canvas with a three-page tool bench. Each tool builder attaches tool behaviours
 * through Station helpers and connects their events to the face, the canvas controller or other
 * tools. The scene's objects are then handed to the manager, the canvas controller and the link
 * component through their fields.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>SceneBeard and its prefabs, as the scene files would hold them.</summary>
    public static class BeardScene
    {
        /// <summary>
        /// Each name registers the prefab path "BeardModel/" plus the name, and every one of them
        /// is built by the same BuildModel.
        /// </summary>
        public static readonly string[] Roles = { "DonaldTrump", "JustinBieber", "HarryStyles", "WillSmith", "OprahWinfrey", "ScarlettJohansson" };

        /// <summary>
        /// Register creates prefabs under these paths and the tool builders use the same constants,
        /// which keeps the two in agreement.
        /// </summary>
        const string BubblePrefab = "BeardScene/Bubble";
        const string BandAidPrefab = "BeardScene/BandAid";
        const string CreamPrefab = "BeardScene/Cream";

        /// <summary>The model's place in the world: the beard's centre shows at screen (384, 782).</summary>
        public const float ViewY = 1.6f;
        /// <summary>
        /// BuildModel places the Beard object this far below the model's root.
        /// </summary>
        public const float BeardY = -0.6f;

        public static void Register()
        {
            // Registration only records the builders; nothing is built until the scene or prefab
            // is loaded.
            SceneManager.RegisterScene("SceneBeard", BuildScene);
            foreach (string role in Roles)
                Resources.RegisterPrefab("BeardModel/" + role, BuildModel);
            // The particle prefab is just a Particle2DSystem on its root.
            Resources.RegisterPrefab("Particle/BeardOpening", root => root.AddComponent<Particle2DSystem>());
            Station.SpritePrefab(BubblePrefab, 0.4f);
            Station.SpritePrefab(CreamPrefab, 0.3f);
            Station.BandAidPrefab(BandAidPrefab, 0.3f);
        }

        /// <summary>
        /// BeardModel/{role}: body, hair, three beard layers drawn through painters, the tagged marks
        /// the tools hover (Messy, Red, Scar, Fur; Red and Scar hidden until a blade shows them), the
        /// bubble container and the face. Beard-local units; the beard sits at (0, BeardY).
        /// </summary>
        static void BuildModel(GameObject root)
        {
            // Hair sits 1.2 above the root, with its sprite on a "Front" child.
            Build.Sprite(root, "Body");
            Build.Sprite(Build.Go("Hair", root, 0, 1.2f), "Front");

            // Painters, marks and the bubble container are children of Beard, so all of them use
            // beard-local units shifted by BeardY.
            GameObject beard = Build.Go("Beard", root, 0, BeardY);
            // The three painters are stacked at the same point and created in the order Bottom,
            // Middle, Front.
            Station.Painter(beard, "Bottom", 0, 0, true);
            Station.Painter(beard, "Middle", 0, 0, true);
            Station.Painter(beard, "Front", 0, 0, true);

            // Red and Scar share the tag ScarBeard, so anything that checks that tag reacts to
            // either group.
            Marks(beard, "Messy", "MessyBeard", true, new Vector2(-0.8f, -0.4f), new Vector2(-0.4f, -0.8f), new Vector2(0.4f, -0.8f), new Vector2(0.8f, -0.4f));
            Marks(beard, "Red", "ScarBeard", false, new Vector2(-0.8f, 0.4f), new Vector2(0.8f, 0.4f));
            Marks(beard, "Scar", "ScarBeard", false, new Vector2(-0.4f, 0f), new Vector2(0.4f, 0f));
            Marks(beard, "Fur", "FurBeard", true, new Vector2(-0.3f, 0.8f), new Vector2(0.3f, 0.8f));

            Station.BubbleContainer(beard, 0, 0, new Vector2(30, 30), new Vector2(-0.8f, -0.8f), new Vector2(0.8f, 0.8f), new Vector2(0.4f, 0.4f));
            // The face parts sit 0.9 above the root, between the beard at -0.6 and the hair at
            // 1.2.
            Station.FaceParts(root, 0, 0.9f);
        }

        static void Marks(GameObject beard, string group, string tag, bool shown, params Vector2[] places)
        {
            // Each mark is a 0.3 by 0.3 box; turning off its renderer hides only the picture,
            // while the object itself stays active.
            foreach (SpriteRenderer sr in Station.Marks(beard, group, tag, 0.3f, 0.3f, places))
            {
                sr.enabled = shown;
                sr.gameObject.AddComponent<TransformInfoMark>();
            }
        }

        static void BuildScene()
        {
            Build.SceneBasics();

            // The manager and the link component share one object.
            GameObject managerGo = Build.Go("SceneBeardManager");
            SceneBeardManager manager = managerGo.AddComponent<SceneBeardManager>();
            BeardModelLink link = managerGo.AddComponent<BeardModelLink>();

            GameObject view = Build.Go("View", null, 0, ViewY);
            BeardViewController viewController = view.AddComponent<BeardViewController>();
            // The face lives under the view and goes to its controller; the tool builders get the
            // same face so tool events can change expressions.
            ModelEmotion face = Station.Face(view);
            viewController._modelEmotion = face;

            Canvas canvas = Build.Canvas("Canvas");
            // The scaler is read from the canvas, so the canvas has to be built first;
            // Build.Canvas adds the CanvasScaler that GetComponent finds here.
            view.AddComponent<Native2DLayerScaler>()._referenceCanvas = canvas.GetComponent<CanvasScaler>();
            BeardCanvasController canvasController = canvas.gameObject.AddComponent<BeardCanvasController>();
            // Three pages, with page changes reported to ChangePage, so the canvas controller must
            // already exist.
            StationBench bench = Station.Bench(canvas.gameObject, 3, canvasController.ChangePage);

            // The menu sits at the origin of the bench's top-left area; passing the manager makes
            // the menu's shop button call its ShowShop.
            ButtonManager menu = Build.Menu(bench.TopLeft.gameObject, manager, 0, 0);

            // Page 0: the hair cutters.
            StationTool scissors = Scissors(bench.Pages[0], manager, face);
            StationTool electricShaver = ElectricShaver(bench.Pages[0], manager, face);
            StationTool electricShaverRound = ElectricShaverRound(bench.Pages[0], manager, face);
            StationTool forceps = Forceps(bench.Pages[0], manager, face);

            // Page 1: foam, razor, scraper.
            Image hand = Station.Hidden(canvas.gameObject, "Hand", 0, 0);
            StationTool bubble = Bubble(bench.Pages[1], manager, hand);
            // The shaver takes the foam tool's BubbleTool, so Bubble has to be built before
            // Shaver.
            StationTool shaver = Shaver(bench.Pages[1], manager, face, canvasController, bubble.Root.GetComponent<BubbleTool>());
            StationTool scraper = Scraper(bench.Pages[1], manager, face);

            // Page 2: the treatments and the beard grower.
            StationTool woundplast = Woundplast(bench.Pages[2], manager, face);
            StationTool unguent = Unguent(bench.Pages[2], manager, face);
            StationTool afterShave = AfterShave(bench.Pages[2], manager, face);
            StationTool growBeard = GrowBeard(bench.Pages[2], manager, face);

            // The thinking tip is a background and a bubble with a cap child, both given to the
            // canvas controller.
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
            // The same BubbleTool the shaver cleans.
            canvasController._bubbleTool = bubble.Root.GetComponent<BubbleTool>();

            // The link gets each tool's root object, one field per tool.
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

            // Finish is called once every tool is on the bench, with the manager's GoNextScene as
            // its callback.
            Station.Finish(bench, manager.GoNextScene);

            manager._canvasController = canvasController;
            manager._viewController = viewController;
            manager._btnShop = menu._btnShop;
            manager._btnMoreGame = menu._btnMoreGame;
            manager._btnCamera = menu._btnScreenshot;
            // All eleven tools go to the level lock in bench order, page 0 first, together with
            // the manager's UnlockLevel.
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
            // The eyes start following on the first start event; nothing in this file turns that
            // off again.
            tool.OnToolStart.AddListener(() => face.SetShowEyeMove(true));
        }

        /// <summary>The bottle's cap, on the dragged picture.</summary>
        static ToolBottleWithCap Bottle(StationTool t)
        {
            // The cap is a 60 by 30 part set 60 above the picture's centre. Bubble, Unguent and
            // AfterShave each get one.
            ToolBottleWithCap bottle = t.Image.gameObject.AddComponent<ToolBottleWithCap>();
            bottle._cap = t.Part("Cap", 0, 60, 60, 30).rectTransform;
            return bottle;
        }

        static StationTool Scissors(RectTransform page, GameSceneManager manager, ModelEmotion face)
        {
            // Tools on a page are spread at x -270, -90, 90 and 270 for four, or -240, 0 and 240
            // for the three on page 1.
            StationTool t = Station.Tool(page, "Scissors", -270);
            CollisionTriggerTool trigger = Station.Trigger(t, manager, 1);
            ToolBeardMessy messy = t.Root.AddComponent<ToolBeardMessy>();
            // The handler gets the trigger that fired, captured by the lambda.
            trigger.OnHonverCollisions.AddListener(() => messy.OnMessyTrigger(trigger));
            Station.Scissors(t, trigger);
            Watch(trigger, face);
            return t;
        }

        static StationTool ElectricShaver(RectTransform page, GameSceneManager manager, ModelEmotion face)
        {
            StationTool t = Station.Tool(page, "ElectricShaver", -90);
            // This tool both erases the painted beard and hovers the tagged marks; the round
            // shaver below passes its scribble tool instead and has no trigger.
            Station.Scribble<ScribbleTool>(t, manager, ScribbleTool.ScribbleType.Erase, 1);
            CollisionTriggerTool trigger = Station.Trigger(t, manager, 1);
            ToolBeardMessy messy = t.Root.AddComponent<ToolBeardMessy>();
            trigger.OnHonverCollisions.AddListener(() => messy.OnMessyTrigger(trigger));
            Station.ElectricShaver(t, trigger);
            Watch(trigger, face);
            return t;
        }

        static StationTool ElectricShaverRound(RectTransform page, GameSceneManager manager, ModelEmotion face)
        {
            StationTool t = Station.Tool(page, "ElectricShaverRound", 90);
            ScribbleTool scribble = Station.Scribble<ScribbleTool>(t, manager, ScribbleTool.ScribbleType.Erase, 2);
            Station.ElectricShaver(t, scribble);
            Watch(scribble, face);
            return t;
        }

        static StationTool Forceps(RectTransform page, GameSceneManager manager, ModelEmotion face)
        {
            StationTool t = Station.Tool(page, "Forceps", 270);
            CollisionTriggerTool trigger = Station.Trigger(t, manager, 1);
            ToolBeardFur fur = t.Root.AddComponent<ToolBeardFur>();
            trigger.OnHonverCollisions.AddListener(() => fur.OnFurTrigger(trigger));
            ToolForceps forceps = Station.Forceps(t, trigger);
            // Each pull the forceps reports makes the face sad.
            forceps.OnTriggerAction.AddListener(face.InsertSad);
            Watch(trigger, face);
            return t;
        }

        static StationTool Bubble(RectTransform page, GameSceneManager manager, Image hand)
        {
            StationTool t = Station.Tool(page, "Bubble", -240);
            BubbleTool bubble = Station.Bubble(t, manager, hand, BubblePrefab);
            ToolBottleWithCap bottle = Bottle(t);
            // The bottle's in-use state follows the foam tool's start and end.
            bubble.OnToolStart.AddListener(() => bottle.SetBottleUsing(true));
            bubble.OnToolEnd.AddListener(() => bottle.SetBottleUsing(false));
            return t;
        }

        static StationTool Shaver(RectTransform page, GameSceneManager manager, ModelEmotion face, BeardCanvasController canvas, BubbleTool bubble)
        {
            StationTool t = Station.Tool(page, "Shaver", 0);
            Station.Scribble<ScribbleTool>(t, manager, ScribbleTool.ScribbleType.Erase, 1);
            CollisionTriggerTool trigger = Station.Trigger(t, manager, 2);
            // The clean tool wipes foam laid by the BubbleTool passed in; when it reports done,
            // the face turns happy.
            BubbleCleanTool clean = Station.Clean(t, manager, bubble, 0);
            ToolScar scar = t.Root.AddComponent<ToolScar>();
            // The shaver sets this flag true and GrowBeard sets it false; Scraper leaves its
            // default.
            scar._isShow = true;
            trigger.OnHonverCollisions.AddListener(() => scar.OnScarTrigger(trigger));
            // Every hover collision also makes the face sad, next to the scar handling added
            // above.
            trigger.OnHonverCollisions.AddListener(face.InsertSad);
            // The canvas shows the bubble tip only while the shaver is in use.
            trigger.OnToolStart.AddListener(() => canvas.ShowBubbleTip(true));
            trigger.OnToolEnd.AddListener(() => canvas.ShowBubbleTip(false));
            clean.OnCleanDone.AddListener(() => face.SetShowHappy(true));
            Watch(trigger, face);
            return t;
        }

        static StationTool Scraper(RectTransform page, GameSceneManager manager, ModelEmotion face)
        {
            StationTool t = Station.Tool(page, "Scraper", 240);
            Station.Scribble<ScribbleTool>(t, manager, ScribbleTool.ScribbleType.Erase, 3);
            CollisionTriggerTool trigger = Station.Trigger(t, manager, 3);
            ToolBeardMessy messy = t.Root.AddComponent<ToolBeardMessy>();
            ToolScar scar = t.Root.AddComponent<ToolScar>();
            trigger.OnHonverCollisions.AddListener(() => messy.OnMessyTrigger(trigger));
            trigger.OnHonverCollisions.AddListener(() => scar.OnScarTrigger(trigger));
            Station.Scraper(t, trigger);
            Watch(trigger, face);
            return t;
        }

        static StationTool Woundplast(RectTransform page, GameSceneManager manager, ModelEmotion face)
        {
            StationTool t = Station.Tool(page, "Woundplast", -270);
            // Station.Woundplast makes this tool's trigger with the band-aid prefab. No Watch call
            // is made here, so the eyes do not start following for this tool.
            CollisionTriggerTool trigger = Station.Woundplast(t, manager, BandAidPrefab);
            trigger.OnToolEnd.AddListener(() => face.SetShowHappy(true));
            return t;
        }

        static StationTool Unguent(RectTransform page, GameSceneManager manager, ModelEmotion face)
        {
            StationTool t = Station.Tool(page, "Unguent", -90);
            CollisionTriggerTool trigger = Station.Trigger(t, manager, 1);
            ToolFixRed fix = t.Root.AddComponent<ToolFixRed>();
            // Loads the cream prefab that Register created, so Register must run before the scene
            // is built; AfterShave loads the same prefab.
            fix._prefabCream = Resources.Load<GameObject>(CreamPrefab);
            ToolBottleWithCap bottle = Bottle(t);
            trigger.OnHonverCollisions.AddListener(() => fix.OnRedTrigger(trigger));
            trigger.OnToolStart.AddListener(() => bottle.SetCreamBottleUsing(true));
            trigger.OnToolEnd.AddListener(() => bottle.SetCreamBottleUsing(false));
            trigger.OnToolEnd.AddListener(() => face.SetShowHappy(true));
            return t;
        }

        static StationTool AfterShave(RectTransform page, GameSceneManager manager, ModelEmotion face)
        {
            StationTool t = Station.Tool(page, "AfterShave", 90);
            CollisionTriggerTool trigger = Station.Trigger(t, manager, 2);
            // One splash of lotion a drag.
            trigger._isSendHoverEventOnce = true;
            ToolAfterShave lotion = t.Root.AddComponent<ToolAfterShave>();
            lotion._prefabCream = Resources.Load<GameObject>(CreamPrefab);
            ToolBottleWithCap bottle = Bottle(t);
            trigger.OnHonverCollisions.AddListener(() => lotion.OnAreaTrigger(trigger));
            trigger.OnToolStart.AddListener(() => bottle.SetBottleUsing(true));
            trigger.OnToolEnd.AddListener(() => bottle.SetBottleUsing(false));
            trigger.OnToolEnd.AddListener(() => face.SetShowHappy(true));
            return t;
        }

        static StationTool GrowBeard(RectTransform page, GameSceneManager manager, ModelEmotion face)
        {
            StationTool t = Station.Tool(page, "GrowBeard", 270);
            ScribbleTool scribble = Station.Scribble<ScribbleTool>(t, manager, ScribbleTool.ScribbleType.Scribble, 3);
            // What it grows back stays when the page is left.
            scribble._isKeepStatus = true;
            CollisionTriggerTool trigger = Station.Trigger(t, manager, 4);
            ToolBeardMessy messy = t.Root.AddComponent<ToolBeardMessy>();
            // GrowBeard reuses the cutting behaviours with these flags turned off, and its three
            // handlers on one trigger are added in the order messy, fur, scar.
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
