using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Spine.Unity;

namespace Host
{
    /// <summary>The bench a station's canvas holds: sliding corners, paged tool bench, tip action.</summary>
    public class StationBench
    {
        /// <summary>Left top corner group (the manager's _btnTopLeft): slides in to x 70.</summary>
        public RectTransform TopLeft;
        /// <summary>Right top corner group (the manager's _btnTopRight): slides in to x -70.</summary>
        public RectTransform TopRight;
        /// <summary>The tool bench (the manager's _toolBench): rises to y 190 over the screen's bottom.</summary>
        public RectTransform Root;
        public Image Bg;
        /// <summary>The page view of tools (PageView and PageViewController on it).</summary>
        public RectTransform PageView;
        public PageViewController Controller;
        public RectTransform Content;
        /// <summary>Children of Content in page order; tools go in here.</summary>
        public RectTransform[] Pages;
        public RectTransform BlockLayer;
        /// <summary>The page view of page titles above the tools, turned with the tools.</summary>
        public PageView BtnPageView;
        /// <summary>Top buttons, one a page: "Tab0", "Tab1", ...</summary>
        public Button[] Tabs;
        /// <summary>The tip action (GameSceneManager._tipAction) with its "Icon".</summary>
        public RectTransform TipAction;
    }

    /// <summary>A tool on a bench page: the root takes the tool scripts and the UGUIDrag.</summary>
    public class StationTool
    {
        /// <summary>Hit area on the bench, with the BaseTool subclasses, UGUIDrag and Tool* scripts.</summary>
        public GameObject Root;
        /// <summary>The picture that is dragged (UGUIDrag._dragTarget, BaseTool._imageDefault).</summary>
        public Image Image;
        public Image Shadow;
        /// <summary>The point under which hovered colliders are looked for (UGUIDrag._triggerPosition), "Image/Trigger".</summary>
        public Transform Trigger;
        public UGUIDrag Drag;

        /// <summary>Adds a BaseTool subclass to the root, wired to the images and the scene's manager.</summary>
        public T Add<T>(GameSceneManager manager) where T : BaseTool
        {
            T tool = Root.AddComponent<T>();
            tool._imageDefault = Image;
            tool._imageShadow = Shadow;
            tool._gameSceneManager = manager;
            return tool;
        }

        /// <summary>A part drawn on the dragged picture (blades, caps, states).</summary>
        public Image Part(string name, float x = 0, float y = 0, float w = 60, float h = 60)
        {
            return Build.Image(Image.gameObject, name, x, y, w, h);
        }
    }

    /// <summary>
    /// What the beard, hair and leg scenes share, as their scene files would hold it. Canvas parts
    /// are placed in canvas pixels (the canvas is centred on the camera, so local (x, y) under it is
    /// the screen point (x + 384, y + 682)); model parts in world units.
    /// </summary>
    public static class Station
    {
        public const float PageWidth = 768;
        public const float BenchY = 190;
        public const float ToolY = -20;

        /// <summary>
        /// The corners and the tool bench with pageCount pages. Each top button calls changePage with
        /// its page (the canvas controller's ChangePage).
        /// </summary>
        public static StationBench Bench(GameObject canvas, int pageCount, Action<int> changePage)
        {
            StationBench b = new StationBench();
            b.TopLeft = Corner(canvas, "TopLeft", -Screen.width / 2f, Screen.height / 2f, 70, -70);
            b.TopRight = Corner(canvas, "TopRight", Screen.width / 2f, Screen.height / 2f, -70, -70);

            GameObject bottom = Build.Go("Bottom", canvas, 0, -Screen.height / 2f);
            GameObject bench = Build.Go("ToolBench", bottom, 0, BenchY);
            b.Root = bench.transform as RectTransform;
            b.Root.sizeDelta = new Vector2(PageWidth, 380);
            b.Bg = Build.Image(bench, "BenchBg", 0, 0, PageWidth, 380);

            GameObject view = Build.Go("PageView", bench, 0, ToolY);
            b.PageView = view.transform as RectTransform;
            b.PageView.sizeDelta = new Vector2(PageWidth, 300);
            GameObject content = Build.Go("Content", view);
            b.Content = content.transform as RectTransform;
            b.Pages = new RectTransform[pageCount];
            for (int i = 0; i < pageCount; i++)
            {
                b.Pages[i] = Build.Go("Page" + i, content, i * PageWidth, 0).transform as RectTransform;
                b.Pages[i].sizeDelta = new Vector2(PageWidth, 300);
            }
            view.AddComponent<PageView>()._content = b.Content;
            b.Controller = view.AddComponent<PageViewController>();

            b.BlockLayer = Build.Image(bench, "BlockLayer", 0, ToolY, PageWidth, 300).rectTransform;

            GameObject titles = Build.Go("BtnPageView", bench, 0, 165);
            (titles.transform as RectTransform).sizeDelta = new Vector2(200, 50);
            GameObject titleContent = Build.Go("Content", titles);
            for (int i = 0; i < pageCount; i++)
                Build.Image(titleContent, "Title" + i, i * 200, 0, 200, 50);
            b.BtnPageView = titles.AddComponent<PageView>();
            b.BtnPageView._content = titleContent.transform as RectTransform;
            titles.AddComponent<PageViewController>();

            b.Tabs = new Button[pageCount];
            for (int i = 0; i < pageCount; i++)
            {
                int page = i;
                b.Tabs[i] = Build.Button(bench, "Tab" + i, () => changePage(page), (i - (pageCount - 1) / 2f) * 120 - 250, 165, 80, 50);
            }

            b.TipAction = Build.Go("TipAction", bench, 300, 260).transform as RectTransform;
            Build.Image(b.TipAction.gameObject, "Icon", 0, 0, 100, 100);
            return b;
        }

        static RectTransform Corner(GameObject canvas, string name, float x, float y, float bx, float by)
        {
            GameObject anchor = Build.Go(name + "Anchor", canvas, x, y);
            return Build.Go("Btn" + name, anchor, bx, by).transform as RectTransform;
        }

        /// <summary>
        /// A tool on a bench page at (x, y): a hit area with a shadow, the dragged picture and its
        /// trigger point (at the picture's centre, so a drag's points are where the tool works).
        /// </summary>
        public static StationTool Tool(RectTransform page, string name, float x, float y = 0, float w = 140, float h = 140)
        {
            StationTool t = new StationTool();
            Image hit = Build.Image(page.gameObject, name, x, y, w, h);
            t.Root = hit.gameObject;
            t.Shadow = Build.Image(t.Root, "Shadow", 0, -10, w, h);
            t.Image = Build.Image(t.Root, "Image", 0, 0, w, h);
            t.Trigger = Build.Go("Trigger", t.Image.gameObject).transform;
            t.Drag = t.Root.AddComponent<UGUIDrag>();
            t.Drag._dragTarget = t.Image.transform;
            t.Drag._triggerPosition = t.Trigger;
            return t;
        }

        /// <summary>A think-tip hint image, hidden until its controller fades it in.</summary>
        public static Image Hint(GameObject parent, string name, float x, float y, float w = 120, float h = 120)
        {
            Image img = Build.Image(parent, name, x, y, w, h);
            img.color = new Color(1, 1, 1, 0);
            img.enabled = false;
            return img;
        }

        /// <summary>An image hidden until its tool shows it (the hand, fingers).</summary>
        public static Image Hidden(GameObject parent, string name, float x, float y, float w = 100, float h = 100)
        {
            Image img = Build.Image(parent, name, x, y, w, h);
            img.gameObject.SetActive(false);
            return img;
        }

        /// <summary>The finish button in the right corner, calling the manager's GoNextScene.</summary>
        public static Button Finish(StationBench bench, UnityAction goNext)
        {
            return Build.Button(bench.TopRight.gameObject, "BtnNext", goNext, 0, -140);
        }

        /// <summary>
        /// The "LockItemHandler": item 0 the level-lock cover over the bench (inactive until the
        /// manager locks the level; a tap calls unlockLevel), then the tools it locks.
        /// </summary>
        public static LockItemHandler LevelLock(StationBench bench, UnityAction unlockLevel, params StationTool[] tools)
        {
            Button cover = Build.Button(bench.Root.gameObject, "LevelLock", unlockLevel, 0, ToolY, PageWidth, 300);
            cover.gameObject.SetActive(false);
            GameObject[] items = new GameObject[tools.Length + 1];
            items[0] = cover.gameObject;
            for (int i = 0; i < tools.Length; i++)
                items[i + 1] = tools[i].Root;
            return Build.LockHandler(null, items);
        }

        /// <summary>The view's face scripts: ModelEmotion with its ModelVoice.</summary>
        public static ModelEmotion Face(GameObject view)
        {
            ModelEmotion emotion = view.AddComponent<ModelEmotion>();
            emotion._modelVoice = view.AddComponent<ModelVoice>();
            return emotion;
        }

        /// <summary>Every expression ModelEmotion plays ("1" is the eye-following face).</summary>
        static readonly string[] Expressions = { "zhayan", "tp", "xiangxiakan", "daxiao", "tongku", "1" };

        /// <summary>The model's face parts ModelEmotion.InitFace finds: "Eye/Pupil" and "Emotion".</summary>
        public static void FaceParts(GameObject model, float x, float y)
        {
            GameObject eye = Build.Go("Eye", model, x, y);
            Build.Sprite(eye, "Pupil");
            Build.Spine(model, "Emotion", x, y, Expressions);
        }

        /// <summary>A world-space layer drawn through a RenderTexturePainter (eraser: starts full, to be wiped).</summary>
        public static RenderTexturePainter Painter(GameObject parent, string name, float x, float y, bool isEraser)
        {
            SpriteRenderer sr = Build.Sprite(parent, name, x, y);
            RenderTexturePainter painter = sr.gameObject.AddComponent<RenderTexturePainter>();
            painter.IsEraser = isEraser;
            return painter;
        }

        /// <summary>A "BubbleContainer" with CheckData: a grid of check points (container units) and its grid size.</summary>
        public static Transform BubbleContainer(GameObject parent, float x, float y, Vector2 gridSize, Vector2 from, Vector2 to, Vector2 step)
        {
            GameObject go = Build.Go("BubbleContainer", parent, x, y);
            ScribbleCheckData data = ScriptableObject.CreateInstance<ScribbleCheckData>();
            for (float px = from.x; px <= to.x + 0.001f; px += step.x)
                for (float py = from.y; py <= to.y + 0.001f; py += step.y)
                    data._listCheckPoint.Add(new Vector2(px, py));
            data._gridSize = gridSize;
            go.AddComponent<CheckData>()._checkData = data;
            return go.transform;
        }

        /// <summary>A group of tagged sprites with box colliders of w by h, named group0, group1, ... at the places.</summary>
        public static SpriteRenderer[] Marks(GameObject parent, string group, string tag, float w, float h, params Vector2[] places)
        {
            GameObject container = Build.Go(group, parent);
            SpriteRenderer[] marks = new SpriteRenderer[places.Length];
            for (int i = 0; i < places.Length; i++)
                marks[i] = Build.Sprite(container, group + i, places[i].x, places[i].y, tag, w, h);
            return marks;
        }

        /// <summary>
        /// The start of a front scene (map, role): the scene basics, then its manager on a game object
        /// of the given name, preloading the background, with the music.
        /// </summary>
        public static T FrontManager<T>(string name, string background) where T : BaseSceneManager
        {
            Build.SceneBasics();
            T manager = Build.Go(name).AddComponent<T>();
            manager._listPreLoadTexture = Build.Preload(background);
            manager._bgMusic = Build.Clip(Sounds.Music);
            return manager;
        }

        /// <summary>Registers a prefab that is one blank sprite (bubbles, creams, plasters the scene files point at).</summary>
        public static void SpritePrefab(string path, float scale = 1)
        {
            Resources.RegisterPrefab(path, root =>
            {
                root.AddComponent<SpriteRenderer>().sprite = Build.Blank;
                root.transform.localScale = new Vector3(scale, scale, 1);
            });
        }

        /// <summary>Registers the band-aid the woundplast sticks on: its "Normal" and "Flip" sprites.</summary>
        public static void BandAidPrefab(string path, float scale)
        {
            Resources.RegisterPrefab(path, root =>
            {
                Build.Sprite(root, "Normal");
                Build.Sprite(root, "Flip");
                root.transform.localScale = new Vector3(scale, scale, 1);
            });
        }

        /// <summary>A CollisionTriggerTool on the tool, with room for the given number of collider containers.</summary>
        public static CollisionTriggerTool Trigger(StationTool t, GameSceneManager manager, int containers)
        {
            CollisionTriggerTool tool = t.Add<CollisionTriggerTool>(manager);
            tool._arrayCollidersContainer = new Transform[containers];
            return tool;
        }

        /// <summary>A ScribbleTool (or subclass) on the tool, with room for the given number of painters.</summary>
        public static T Scribble<T>(StationTool t, GameSceneManager manager, ScribbleTool.ScribbleType type, int painters,
            ScribbleTool.ScribbleMode mode = ScribbleTool.ScribbleMode.DragTool) where T : ScribbleTool
        {
            T tool = t.Add<T>(manager);
            tool._scribbleMode = mode;
            tool._scribbleType = type;
            tool._arrayPainter = new RenderTexturePainter[painters];
            return tool;
        }

        /// <summary>
        /// A BubbleTool on the tool: a tap takes it up, then the hand foams where the finger moves. The
        /// scene holds check data of its own until the model's is linked.
        /// </summary>
        public static BubbleTool Bubble(StationTool t, GameSceneManager manager, Image hand, string bubblePrefab)
        {
            BubbleTool bubble = t.Add<BubbleTool>(manager);
            bubble._hand = hand;
            bubble._bubblePrefab = Resources.Load<GameObject>(bubblePrefab).transform;
            bubble._checkData = ScriptableObject.CreateInstance<ScribbleCheckData>();
            return bubble;
        }

        /// <summary>A BubbleCleanTool on the tool that rinses the bubble tool's foam, with room for the given number of painters.</summary>
        public static BubbleCleanTool Clean(StationTool t, GameSceneManager manager, BubbleTool bubble, int painters)
        {
            BubbleCleanTool clean = t.Add<BubbleCleanTool>(manager);
            clean._bubbleTools = new BubbleTool[] { bubble };
            clean._painterCanvas = new RenderTexturePainter[painters];
            return clean;
        }

        /// <summary>The shaking head of an electric shaver, shaking while the tool is used.</summary>
        public static ToolElectricShaver ElectricShaver(StationTool t, BaseTool user)
        {
            ToolElectricShaver shaver = t.Root.AddComponent<ToolElectricShaver>();
            shaver._shaver = t.Part("Shaver").rectTransform;
            user.OnToolStart.AddListener(() => shaver.SetShock(true));
            user.OnToolEnd.AddListener(() => shaver.SetShock(false));
            return shaver;
        }

        /// <summary>The scissors' blades, snipping at what the trigger hovers and opening while held.</summary>
        public static ToolScissors Scissors(StationTool t, CollisionTriggerTool trigger)
        {
            ToolScissors scissors = t.Root.AddComponent<ToolScissors>();
            scissors._left = t.Part("Left", -20, 0).rectTransform;
            scissors._right = t.Part("Right", 20, 0).rectTransform;
            trigger.OnHonverCollisions.AddListener(() => scissors.OnMessyTrigger(trigger));
            trigger.OnToolStart.AddListener(() => scissors.SetPickup(true));
            trigger.OnToolEnd.AddListener(() => scissors.SetPickup(false));
            return scissors;
        }

        /// <summary>The forceps' two states, snapping shut on what the trigger hovers.</summary>
        public static ToolForceps Forceps(StationTool t, CollisionTriggerTool trigger)
        {
            ToolForceps forceps = t.Root.AddComponent<ToolForceps>();
            forceps._state1 = t.Part("State1");
            forceps._state2 = t.Part("State2");
            forceps._state2.enabled = false;
            trigger.OnHonverCollisions.AddListener(() => forceps.OnFurTrigger(trigger));
            return forceps;
        }

        /// <summary>The scraper's handle and blade, in use while held.</summary>
        public static ToolScraper Scraper(StationTool t, CollisionTriggerTool trigger)
        {
            ToolScraper scraper = t.Root.AddComponent<ToolScraper>();
            scraper._handle = t.Part("Handle", 0, -30, 30, 80).rectTransform;
            scraper._blade = t.Part("Blade", 0, 30, 80, 20).rectTransform;
            trigger.OnToolStart.AddListener(() => scraper.SetUse(true));
            trigger.OnToolEnd.AddListener(() => scraper.SetUse(false));
            return scraper;
        }

        /// <summary>
        /// The woundplast: covers a scar it touches with the band-aid prefab; the plaster in hand,
        /// hidden once stuck on, is shown again for the next one. Returns its trigger.
        /// </summary>
        public static CollisionTriggerTool Woundplast(StationTool t, GameSceneManager manager, string bandAidPrefab)
        {
            CollisionTriggerTool trigger = Trigger(t, manager, 1);
            ToolFixScar fix = t.Root.AddComponent<ToolFixScar>();
            fix._prefabBandAid = Resources.Load<GameObject>(bandAidPrefab);
            trigger.OnHonverCollisions.AddListener(() => fix.OnScarTrigger(trigger));
            Image plaster = t.Image;
            trigger.OnToolEnd.AddListener(() => plaster.enabled = true);
            return trigger;
        }
    }
}
