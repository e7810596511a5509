/*
 * Maps resource paths to builder callbacks, and each callback fills in the root object it is given
 * when that path is loaded. Loading and Shop each take a flag that chooses between two variants
 * registered under separate paths. TipBox serves both the plain tip box, which has empty texts,
 * and the rate-us box. One shared model builder is registered for every Role value. The Screenshot
 * and RateUs paths are public constants so that other code can load them by name.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The prefabs the scripts load by path (loading screens, shops, tip box, net loading, map models) and the two
    /// the menu holds in its fields (screenshot, rate us).
    /// </summary>
    public static class Prefabs
    {
        public const string Screenshot = "ScreenShot";
        public const string RateUs = "RateUs";

        public static void Register()
        {
            // The flag selects the variant: false builds the splash with a logo, true builds the
            // screen with a progress bar.
            Resources.RegisterPrefab("LoadingDefault", root => Loading(root, false));
            Resources.RegisterPrefab("LoadingCustom", root => Loading(root, true));
            Resources.RegisterPrefab("ShopFull", root => Shop(root, false));
            Resources.RegisterPrefab("ShopSimple", root => Shop(root, true));
            // The plain tip box starts with empty title and detail, so whoever loads it has to set
            // those texts.
            Resources.RegisterPrefab("TipBox", root => TipBox(root, string.Empty, string.Empty));
            Resources.RegisterPrefab("NetLoading", NetLoading);
            // Each role value gets its own path, "MapModel" followed by the enum name, but all of
            // them share the same builder.
            foreach (GameManager.Role role in Enum.GetValues(typeof(GameManager.Role)))
                Resources.RegisterPrefab("MapModel" + role, MapModel);
            Resources.RegisterPrefab(Screenshot, root => root.AddComponent<ScreenShotController>());
            // Rate us is a confirm box with its own words: either button closes it.
            Resources.RegisterPrefab(RateUs, root => TipBox(root, "Rate us", "Enjoying the salon? Give us five stars!"));
        }

        /// <summary>A full-screen loading canvas: the splash at launch, a progress bar between scenes.</summary>
        static void Loading(GameObject root, bool withBar)
        {
            Build.MakeCanvas(root);
            global::Loading loading = root.AddComponent<global::Loading>();
            // The image is sized to the screen's pixel size at the moment the prefab is built.
            Build.Image(root, "Background", 0, 0, Screen.width, Screen.height);
            if (withBar)
            {
                GameObject frame = Build.Image(root, "ProgressFrame", 0, -400, 500, 40).gameObject;
                RectTransform bar = Build.Image(frame, "Bar", 0, 0, 500, 40).rectTransform;
                // The bar starts with an x scale of 0, so it is drawn empty and shows progress by
                // widening along x.
                bar.localScale = new Vector3(0, 1, 1);
                loading._progressBar = bar;
            }
            else
            {
                Build.Image(root, "Logo", 0, 100, 400, 400);
                // The splash has no bar; instead it sets _progressTime to 1.5.
                loading._progressTime = 1.5f;
            }
        }

        static void Shop(GameObject root, bool mini)
        {
            Build.MakeCanvas(root);
            ShopController shop = root.AddComponent<ShopController>();
            GameObject panel = Build.Image(root, "Panel", 0, 0, 600, 800).gameObject;
            shop._btnCharacters = Build.Button(panel, "BtnCharacters", null, 0, 250, 400, 120);
            shop._btnLevels = Build.Button(panel, "BtnLevels", null, 0, 100, 400, 120);
            shop._btnFullVersion = Build.Button(panel, "BtnFullVersion", null, 0, -50, 400, 120);
            // Only the simple shop gets the video button. In the full shop _btnVideo is left
            // unset.
            if (mini)
                shop._btnVideo = Build.Button(panel, "BtnVideo", null, 0, -200, 400, 120);
            // This sits near the top right corner of the 600 by 800 panel, whose edges are at x
            // 300 and y 400.
            shop._btnClose = Build.Button(panel, "BtnClose", null, 260, 360, 80, 80);
        }

        static void TipBox(GameObject root, string title, string detail)
        {
            Build.MakeCanvas(root);
            TipBoxHandler tip = root.AddComponent<TipBoxHandler>();
            GameObject panel = Build.Image(root, "Panel", 0, 0, 600, 400).gameObject;
            tip._title = Build.Text(panel, "Title", 0, 140);
            tip._title.text = title;
            tip._detail = Build.Text(panel, "Detail", 0, 30);
            tip._detail.text = detail;
            // Ok and Cancel are placed mirrored at x -120 and x 120, on the same row below the
            // detail text.
            tip._btnOk = Build.Button(panel, "BtnOk", null, -120, -130, 180, 90);
            tip._btnCancel = Build.Button(panel, "BtnCancel", null, 120, -130, 180, 90);
        }

        static void NetLoading(GameObject root)
        {
            Build.MakeCanvas(root);
            root.AddComponent<global::NetLoading>();
            // A black overlay at half alpha dims whatever is behind the spinner.
            Build.Image(root, "Background", 0, 0, Screen.width, Screen.height).color = new Color(0, 0, 0, 0.5f);
            Build.Image(root, "Spinner", 0, 0, 120, 120);
        }

        /// <summary>A role's model on the map: its skeleton with the two idle animations.</summary>
        static void MapModel(GameObject root)
        {
            global::MapModel model = root.AddComponent<global::MapModel>();
            // The model's skeleton is built with the two animations named here.
            model._model = Build.Spine(root, "Model", 0, 0, "animation", "animation2");
        }
    }
}
