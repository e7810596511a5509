using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>SceneLeg and its prefabs, as the scene files would hold them.</summary>
    public static class LegScene
    {
        const string BubblePrefab = "LegScene/Bubble";
        const string BandAidPrefab = "LegScene/BandAid";
        const string PaperPrefab = "LegScene/WaxPaper";

        /// <summary>The model's place in the world: the view at (0, ViewY), the model scaled ModelScale,
        /// so the leg's centre shows at screen (384, 862) and one model unit is 200 screen pixels.</summary>
        public const float ViewY = 1.8f;
        public const float ModelScale = 2f;

        /// <summary>The hairs on each leg (model units); the boy's leg is the hairier.</summary>
        static readonly Vector2[] BoyHairs =
        {
            new Vector2(-0.5f, 0.8f), new Vector2(0.4f, 0.6f), new Vector2(-0.3f, 0.1f),
            new Vector2(0.5f, -0.2f), new Vector2(-0.4f, -0.7f), new Vector2(0.3f, -0.9f),
        };
        static readonly Vector2[] GirlHairs =
        {
            new Vector2(-0.4f, 0.7f), new Vector2(0.4f, 0.2f), new Vector2(-0.3f, -0.4f), new Vector2(0.4f, -0.9f),
        };
        static readonly Vector2[] Scars = { new Vector2(0.2f, 0.4f), new Vector2(-0.2f, -0.5f) };

        public static void Register()
        {
            SceneManager.RegisterScene("SceneLeg", BuildScene);
            Resources.RegisterPrefab("LegModel/LegBoy", root => BuildModel(root, BoyHairs));
            Resources.RegisterPrefab("LegModel/LegGirl", root => BuildModel(root, GirlHairs));
            Station.SpritePrefab(BubblePrefab, 0.2f);
            Station.BandAidPrefab(BandAidPrefab, 0.15f);
            // The wax strip: four frames of it going on and coming off.
            Resources.RegisterPrefab(PaperPrefab, root =>
            {
                for (int i = 1; i <= 4; i++)
                    Build.Image(root, "Anim" + i, 0, 0, 160, 100);
            });
        }

        /// <summary>
        /// LegModel/LegBoy and LegModel/LegGirl: the leg, the layers drawn through painters (dirt, hair
        /// shade and messy layer start full, to be wiped; scrub, wax and lotion start empty, to be
        /// painted; the water starts empty and hidden, with its material for the fade), the tagged
        /// hairs the forceps pull, the scars the band-aid covers and the bubble container. Model units.
        /// </summary>
        static void BuildModel(GameObject root, Vector2[] hairs)
        {
            root.transform.localScale = new Vector3(ModelScale, ModelScale, 1);
            Build.Sprite(root, "Leg");
            Station.Painter(root, "MessyDirt", 0, 0, true);
            Station.Painter(root, "MessyLayer", 0, 0, true);
            Station.Painter(root, "Scrub", 0, 0, false);
            Station.Painter(root, "Wax", 0, 0, false);
            Station.Painter(root, "Dirt", 0, 0, true);
            Station.Painter(root, "Lotion", 0, 0, false);
            RenderTexturePainter water = Station.Painter(root, "Water", 0, 0, false);
            Material waterMat = new Material(Shader.Find("Leg/Water"));
            waterMat.SetFloat("_Alpha", 0);
            water.gameObject.AddComponent<MeshRenderer>().sharedMaterial = waterMat;

            Marks(root, "Messy", "MessyLeg", 0.12f, hairs);
            // The band-aid takes the scars by the tag it shares with the beard's.
            Marks(root, "Scar", "ScarBeard", 0.15f, Scars);

            Station.BubbleContainer(root, 0, 0, new Vector2(40, 40), new Vector2(-0.3f, -0.9f), new Vector2(0.3f, 0.9f), new Vector2(0.6f, 0.6f));
        }

        static void Marks(GameObject model, string group, string tag, float scale, Vector2[] places)
        {
            foreach (SpriteRenderer sr in Station.Marks(model, group, tag, 2.56f, 2.56f, places))
                sr.transform.localScale = new Vector3(scale, scale, 1);
        }

        static void BuildScene()
        {
            Build.SceneBasics();

            GameObject managerGo = Build.Go("SceneLegManager");
            SceneLegManager manager = managerGo.AddComponent<SceneLegManager>();
            LegModelLink link = managerGo.AddComponent<LegModelLink>();

            GameObject view = Build.Go("View", null, 0, ViewY);
            LegViewController viewController = view.AddComponent<LegViewController>();

            Canvas canvas = Build.Canvas("Canvas");
            view.AddComponent<Native2DLayerScaler>()._referenceCanvas = canvas.GetComponent<CanvasScaler>();
            LegCanvasController canvasController = canvas.gameObject.AddComponent<LegCanvasController>();
            StationBench bench = Station.Bench(canvas.gameObject, 4, canvasController.ChangePage);

            ButtonManager menu = Build.Menu(bench.TopLeft.gameObject, manager, 0, 0);

            // What the finger tools show on the leg, above the bench; the hand and fingers are drawn
            // last while in use.
            GameObject toolBlock = Build.Image(canvas.gameObject, "ToolBlockLayer", 0, 0, Screen.width, Screen.height).gameObject;
            toolBlock.GetComponent<Image>().color = new Color(0, 0, 0, 0);
            toolBlock.SetActive(false);
            Image hand = Station.Hidden(canvas.gameObject, "Hand", 0, 180);

            // Page 0: washing.
            StationTool soap = Soap(bench.Pages[0], manager, hand);
            BubbleTool soapTool = soap.Root.GetComponent<BubbleTool>();
            StationTool scrub = Scrub(bench.Pages[0], manager, canvas.gameObject, toolBlock);
            StationTool shower = Shower(bench.Pages[0], manager, soapTool, viewController);
            StationTool towel = Scribble(bench.Pages[0], "Towel", 270, manager, ScribbleTool.ScribbleType.Erase, 1);

            // Page 1: the hair.
            StationTool electricShaver = ElectricShaver(bench.Pages[1], manager);
            StationTool forceps = Forceps(bench.Pages[1], manager);

            // Page 2: wax and strip, band-aid.
            StationTool wax = Scribble(bench.Pages[2], "Wax", -200, manager, ScribbleTool.ScribbleType.Scribble, 1);
            StationTool paper = Paper(bench.Pages[2], manager);
            StationTool woundplast = Woundplast(bench.Pages[2], manager);

            // Page 3: the lotion.
            StationTool lotion = Lotion(bench.Pages[3], manager, canvas.gameObject, toolBlock);

            canvasController._pageViewController = bench.Controller;
            canvasController._pageView = bench.PageView;
            canvasController._pageContent = bench.Content;
            canvasController._pageViewBlockLayer = bench.BlockLayer;
            canvasController._btnPageView = bench.BtnPageView;
            canvasController._benchBg = bench.Bg.gameObject;
            canvasController._tipAction = bench.TipAction.gameObject;

            link._toolSoap = soap.Root;
            link._toolScrub = scrub.Root;
            link._toolTowel = towel.Root;
            link._toolShower = shower.Root;
            link._toolElectricShaver = electricShaver.Root;
            link._toolForceps = forceps.Root;
            link._toolWax = wax.Root;
            link._toolPaper = paper.Root;
            link._toolWoundplast = woundplast.Root;
            link._toolLotion = lotion.Root;

            Station.Finish(bench, manager.GoNextScene);

            manager._canvasController = canvasController;
            manager._viewController = viewController;
            manager._btnShop = menu._btnShop;
            manager._btnMoreGame = menu._btnMoreGame;
            manager._btnCamera = menu._btnScreenshot;
            manager._lockItemHandler = Station.LevelLock(bench, manager.UnlockLevel,
                soap, scrub, shower, towel, electricShaver, forceps, wax, paper, woundplast, lotion);
            manager._btnTopLeft = bench.TopLeft;
            manager._btnTopRight = bench.TopRight;
            manager._toolBench = bench.Root;
            manager._benchBg = bench.Bg;
            manager._tipAction = bench.TipAction;
            // Slots 0 to 5 are the role's leg and masks (set by ActionBeforePreload).
            manager._listPreLoadTexture = Build.Preload("", "", "", "", "", "", "Beard/UI/panel.png");
        }

        static StationTool Scribble(RectTransform page, string name, float x, GameSceneManager manager, ScribbleTool.ScribbleType type, int painters)
        {
            StationTool t = Station.Tool(page, name, x);
            Station.Scribble<ScribbleTool>(t, manager, type, painters);
            return t;
        }

        /// <summary>Soap: a tap takes it up, then the hand lathers the leg where the finger moves.</summary>
        static StationTool Soap(RectTransform page, GameSceneManager manager, Image hand)
        {
            StationTool t = Station.Tool(page, "Soap", -270);
            BubbleTool bubble = Station.Bubble(t, manager, hand, BubblePrefab);
            bubble._randomOffset = 0.1f;
            bubble._randomScale = 0.05f;
            return t;
        }

        /// <summary>Scrub: a tap squeezes the bottle over the leg, then the finger spreads the scrub.</summary>
        static StationTool Scrub(RectTransform page, GameSceneManager manager, GameObject canvas, GameObject block)
        {
            StationTool t = Station.Tool(page, "Scrub", -90);
            TanTool tan = Station.Scribble<TanTool>(t, manager, ScribbleTool.ScribbleType.Scribble, 1, ScribbleTool.ScribbleMode.MoveFinger);
            // Laid out for a 1136 high screen: TanTool lifts it onto the leg (canvas y 180) on this one.
            tan._finger = Station.Hidden(canvas, "ScrubFinger", 0, 180 - (Screen.height - 1136));
            tan._bottle = t.Image;
            tan._bottleSqueeze = t.Part("Squeeze").gameObject;
            tan._bottleSqueeze.SetActive(false);
            tan._liquid = Station.Hidden(canvas, "ScrubLiquid", 0, 200, 60, 60).gameObject;
            tan._blockLayer = block;
            return t;
        }

        /// <summary>Shower: rinses the bubbles, the scrub and the dirt off; the last bubble gone, the leg is wet.</summary>
        static StationTool Shower(RectTransform page, GameSceneManager manager, BubbleTool soap, LegViewController view)
        {
            StationTool t = Station.Tool(page, "Shower", 90);
            BubbleCleanTool clean = Station.Clean(t, manager, soap, 2);
            clean._cleanRadius = 0.5f;
            clean.OnCleanDone.AddListener(view.ShowWater);
            return t;
        }

        /// <summary>Electric shaver: shaves the messy layer off, shaking while held.</summary>
        static StationTool ElectricShaver(RectTransform page, GameSceneManager manager)
        {
            StationTool t = Scribble(page, "ElectricShaver", -150, manager, ScribbleTool.ScribbleType.Erase, 1);
            Station.ElectricShaver(t, t.Root.GetComponent<ScribbleTool>());
            return t;
        }

        /// <summary>Forceps: pull out each hair they touch, snapping shut.</summary>
        static StationTool Forceps(RectTransform page, GameSceneManager manager)
        {
            StationTool t = Station.Tool(page, "Forceps", 150);
            CollisionTriggerTool trigger = Station.Trigger(t, manager, 1);
            ToolLegMessy messy = t.Root.AddComponent<ToolLegMessy>();
            trigger.OnHonverCollisions.AddListener(() => messy.OnMessyTrigger(trigger));
            Station.Forceps(t, trigger);
            return t;
        }

        /// <summary>Paper strip: pressed on, it takes the wax, the hair shade and the messy layer away, then peels off.</summary>
        static StationTool Paper(RectTransform page, GameSceneManager manager)
        {
            StationTool t = Scribble(page, "Paper", 0, manager, ScribbleTool.ScribbleType.Erase, 3);
            ScribbleTool scribble = t.Root.GetComponent<ScribbleTool>();
            ToolWaxPaper strip = t.Root.AddComponent<ToolWaxPaper>();
            strip._prefabPaper = Resources.Load<GameObject>(PaperPrefab);
            scribble.OnToolEnd.AddListener(() => strip.ShowPaperAnim(scribble));
            return t;
        }

        /// <summary>Band-aid: covers a scar it touches; the plaster in hand shows again for the next.</summary>
        static StationTool Woundplast(RectTransform page, GameSceneManager manager)
        {
            StationTool t = Station.Tool(page, "Woundplast", 200);
            Station.Woundplast(t, manager, BandAidPrefab);
            return t;
        }

        /// <summary>Lotion: a tap opens the bottle and the finger shows where to rub; rubbed in, it fades.</summary>
        static StationTool Lotion(RectTransform page, GameSceneManager manager, GameObject canvas, GameObject block)
        {
            StationTool t = Station.Tool(page, "Lotion", 0);
            ToolLegLotion lotion = Station.Scribble<ToolLegLotion>(t, manager, ScribbleTool.ScribbleType.Scribble, 1, ScribbleTool.ScribbleMode.MoveFinger);
            lotion._finger = Station.Hidden(canvas, "LotionFinger", 0, 180);
            lotion._fingerStartPos = Build.Go("LotionFingerStart", canvas, 250, -150).transform as RectTransform;
            lotion._bottle = t.Image;
            lotion._liquid = Build.Image(canvas, "LotionLiquid", 0, 200, 60, 60);
            lotion._liquid.enabled = false;
            lotion._blockLayer = block;
            ToolBottleWithCap bottle = t.Root.AddComponent<ToolBottleWithCap>();
            bottle._cap = Build.Image(t.Root, "Cap", 0, 80, 60, 30).rectTransform;
            return t;
        }
    }
}
