using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Spine.Unity;

namespace Host
{
    /// <summary>
    /// What Unity's scene and prefab files would hold, made in code: small helpers the scene builders share.
    /// Positions are local: canvas pixels under a canvas (scaled 0.01), world units elsewhere.
    /// </summary>
    public static class Build
    {
        static Sprite _blank;

        /// <summary>A 256 x 256 opaque white sprite, the placeholder of art that the scene files would hold.</summary>
        public static Sprite Blank
        {
            get
            {
                if (null == _blank)
                {
                    Texture2D t = new Texture2D(256, 256);
                    Color[] pixels = new Color[256 * 256];
                    for (int i = 0; i < pixels.Length; i++)
                        pixels[i] = Color.white;
                    t.SetPixels(pixels);
                    t.Apply();
                    t.name = "blank";
                    _blank = UnityEngine.Sprite.Create(t, new Rect(0, 0, 256, 256), Vector2.one * 0.5f, 100);
                    _blank.name = "blank";
                }
                return _blank;
            }
        }

        public static GameObject Go(string name, GameObject parent = null, float x = 0, float y = 0)
        {
            GameObject go = new GameObject(name);
            if (null != parent)
                go.transform.SetParent(parent.transform, false);
            go.transform.localPosition = new Vector3(x, y, 0);
            return go;
        }

        public static T Add<T>(GameObject parent, string name, float x = 0, float y = 0) where T : Component
        {
            return Go(name, parent, x, y).AddComponent<T>();
        }

        /// <summary>The scene's main camera (orthographic, at z -10) and its event system.</summary>
        public static Camera SceneBasics()
        {
            GameObject cam = Go("Main Camera");
            cam.tag = "MainCamera";
            cam.transform.position = new Vector3(0, 0, -10);
            Camera camera = cam.AddComponent<Camera>();
            camera.orthographic = true;
            camera.orthographicSize = 6.82f;
            Go("EventSystem").AddComponent<EventSystem>();
            return camera;
        }

        /// <summary>A canvas root scaled 0.01, so one canvas pixel is one screen pixel (100 a world unit).</summary>
        public static Canvas Canvas(string name, GameObject parent = null)
        {
            return MakeCanvas(Go(name, parent));
        }

        /// <summary>Makes an object a canvas root (a prefab's root, say), scaled 0.01.</summary>
        public static Canvas MakeCanvas(GameObject go)
        {
            go.transform.localScale = new Vector3(0.01f, 0.01f, 1);
            (go.transform as RectTransform).sizeDelta = new Vector2(Screen.width, Screen.height);
            Canvas canvas = go.AddComponent<Canvas>();
            canvas.worldCamera = Camera.main;
            go.AddComponent<CanvasScaler>();
            return canvas;
        }

        public static Image Image(GameObject parent, string name, float x = 0, float y = 0, float w = 100, float h = 100)
        {
            Image img = Add<Image>(parent, name, x, y);
            img.sprite = Blank;
            img.rectTransform.sizeDelta = new Vector2(w, h);
            return img;
        }

        public static Button Button(GameObject parent, string name, UnityAction onClick = null, float x = 0, float y = 0, float w = 120, float h = 120)
        {
            Image img = Image(parent, name, x, y, w, h);
            Button btn = img.gameObject.AddComponent<Button>();
            if (null != onClick)
                btn.onClick.AddListener(onClick);
            return btn;
        }

        public static Text Text(GameObject parent, string name, float x = 0, float y = 0)
        {
            return Add<Text>(parent, name, x, y);
        }

        /// <summary>A world-space sprite layer, tagged when a tag is given, with a box collider of the given size.</summary>
        public static SpriteRenderer Sprite(GameObject parent, string name, float x = 0, float y = 0, string tag = null, float boxW = 0, float boxH = 0)
        {
            SpriteRenderer sr = Add<SpriteRenderer>(parent, name, x, y);
            sr.sprite = Blank;
            if (null != tag)
                sr.gameObject.tag = tag;
            if (boxW > 0 && boxH > 0)
                sr.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(boxW, boxH);
            return sr;
        }

        /// <summary>A skeleton with a renderer and the animation names its skeleton file would hold.</summary>
        public static SkeletonAnimation Spine(GameObject parent, string name, float x, float y, params string[] animations)
        {
            GameObject go = Go(name, parent, x, y);
            MeshRenderer mr = go.AddComponent<MeshRenderer>();
            mr.material = new Material(Shader.Find("Spine/Skeleton"));
            SkeletonAnimation sa = go.AddComponent<SkeletonAnimation>();
            foreach (string a in animations)
                sa.AddAnimation(a);
            return sa;
        }

        /// <summary>
        /// The menu of a scene, as SceneHome holds it: a menu toggle that slides out a horizontal row (mute, Facebook,
        /// privacy policy, rate us, screenshot) and a vertical column (more games, shop, home, map); Shop calls the
        /// scene's ShowShop. Buttons a scene lacks can be deactivated or destroyed by its builder.
        /// </summary>
        public static ButtonManager Menu(GameObject canvas, GameSceneManager scene, float x = -300, float y = 580)
        {
            GameObject root = Go("Menu", canvas, x, y);
            ButtonManager bm = root.AddComponent<ButtonManager>();
            GameObject horizontal = Go("SubMenuHorizontal", root);
            GameObject vertical = Go("SubMenuVertical", root);
            bm._subMenuHorizontal = horizontal.transform as RectTransform;
            bm._subMenuVertical = vertical.transform as RectTransform;

            bm._btnMute = Toggle(horizontal, "BtnMute").transform as RectTransform;
            bm._btnFacebook = Button(horizontal, "BtnFacebook").transform as RectTransform;
            bm._btnPrivacyPolicy = Button(horizontal, "BtnPrivacyPolicy").transform as RectTransform;
            bm._btnRateUs = Button(horizontal, "BtnRateUs").transform as RectTransform;
            bm._btnScreenshot = Button(horizontal, "BtnScreenshot").transform as RectTransform;

            bm._btnMoreGame = Button(vertical, "BtnMoreGame").transform as RectTransform;
            bm._btnShop = Button(vertical, "BtnShop").transform as RectTransform;
            bm._btnHome = Button(vertical, "BtnHome").transform as RectTransform;
            bm._btnMap = Button(vertical, "BtnMap").transform as RectTransform;

            bm._btnMenu = Toggle(root, "BtnMenu").transform as RectTransform;

            bm._prefabScreenshot = Resources.Load<GameObject>(Prefabs.Screenshot);
            bm._prefabRateUs = Resources.Load<GameObject>(Prefabs.RateUs);
            bm._itemHideInScreenshot = new GameObject[] { root };
            if (null != scene)
                bm.OnShop.AddListener(scene.ShowShop);
            return bm;
        }

        /// <summary>A toggle with its background image, off at start.</summary>
        public static Toggle Toggle(GameObject parent, string name, float x = 0, float y = 0, float w = 120, float h = 120)
        {
            Image img = Image(parent, name, x, y, w, h);
            return img.gameObject.AddComponent<Toggle>();
        }

        /// <summary>
        /// The scene's object named "LockItemHandler": the lockable items and the purchase that frees them
        /// (CHARACTERS for roles, LEVELS for stations: item 0 the level-lock cover, the rest the tools).
        /// </summary>
        public static LockItemHandler LockHandler(GameObject parent, UnlockManager.IAP_TYPE type, params GameObject[] items)
        {
            LockItemHandler h = Go("LockItemHandler", parent).AddComponent<LockItemHandler>();
            h._iapType = type;
            h._listLockItem = items;
            return h;
        }

        /// <summary>A station's lock handler (LEVELS): item 0 the level-lock cover, the rest its tools.</summary>
        public static LockItemHandler LockHandler(GameObject parent, params GameObject[] items)
        {
            return LockHandler(parent, UnlockManager.IAP_TYPE.LEVELS, items);
        }

        /// <summary>A sound the scene file would hold: a clip from Assets/Resources.</summary>
        public static AudioClip Clip(string path)
        {
            return Resources.Load<AudioClip>(path);
        }

        /// <summary>A preload list of sprites from StreamingAssets, as a scene manager's inspector holds it.</summary>
        public static BaseSceneManager.Asset[] Preload(params string[] urls)
        {
            BaseSceneManager.Asset[] list = new BaseSceneManager.Asset[urls.Length];
            for (int i = 0; i < urls.Length; i++)
                list[i] = new BaseSceneManager.Asset(urls[i], BaseSceneManager.AssetType.Sprite);
            return list;
        }

        /// <summary>A full-screen image that swallows input while the scene is busy; off at start.</summary>
        public static GameObject BlockView(GameObject canvas)
        {
            Image img = Image(canvas, "BlockView", 0, 0, Screen.width, Screen.height);
            img.color = new Color(0, 0, 0, 0);
            img.gameObject.SetActive(false);
            return img.gameObject;
        }
    }

    /// <summary>The sounds the scenes' inspectors hold (silent placeholders under Assets/Resources).</summary>
    public static class Sounds
    {
        public const string Music = "Sound/Music/bg";
        public const string Circle = "Sound/Role/circle";
        public static readonly string[] MapVo = { "Sound/Map/beard", "Sound/Map/hair", "Sound/Map/leg" };
    }
}
