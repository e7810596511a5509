/*
 * Registers a builder under the name "SceneRole". Make creates the manager and a cover, then a
 * RoleView object holding one Spine model per role. On a canvas it places an area button over each
 * model, plus a hidden selection circle and the menu. Roles and Locked are parallel arrays. A
 * locked role gets one lock icon shared by its button and its model, and the locked buttons are
 * passed together to the lock handler for the CHARACTERS purchase type.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>SceneRole: the six role models, an area button over each (named as its role), the circle and the menu.</summary>
    public static class RoleScene
    {
        /// <summary>The roles in screen order (two columns, three rows) and whether each starts locked.</summary>
        public static readonly GameManager.Role[] Roles =
        {
            GameManager.Role.DonaldTrump, GameManager.Role.JustinBieber, GameManager.Role.HarryStyles,
            GameManager.Role.WillSmith, GameManager.Role.OprahWinfrey, GameManager.Role.ScarlettJohansson,
        };
        /// <summary>
        /// This is read as Locked[i] for each index of Roles, so it must be at least as long as
        /// Roles.
        /// </summary>
        public static readonly bool[] Locked = { false, false, false, true, true, true };

        public static void Register()
        {
            SceneManager.RegisterScene("SceneRole", Make);
        }

        static void Make()
        {
            SceneRoleManager role = Station.FrontManager<SceneRoleManager>("SceneRoleManager", "Role/Art/Bg/cover.png");
            // The circle sound is loaded here, and the circle image itself is created further
            // down.
            role._circleClip = Build.Clip(Sounds.Circle);

            role._cover = Build.Sprite(null, "Cover");
            GameObject view = Build.Go("RoleView");
            role._roleView = view.transform;

            Canvas canvas = Build.Canvas("RoleCanvas");
            GameObject ui = canvas.gameObject;
            GameObject areas = Build.Go("Areas", ui);
            RectTransform circle = Build.Image(ui, "Circle", 0, 0, 240, 240).rectTransform;
            // The circle starts hidden; only the manager holds a reference to it.
            circle.gameObject.SetActive(false);
            role._circle = circle;

            System.Collections.Generic.List<GameObject> lockable = new System.Collections.Generic.List<GameObject>();
            for (int i = 0; i < Roles.Length; i++)
            {
                string name = Roles[i].ToString();
                // Even indices go in the left column and odd indices in the right one.
                float x = i % 2 == 0 ? -1.9f : 1.9f;
                // Integer division gives the row. For example, i = 3 gives row 1, so y is 0, and i
                // = 5 gives row 2, so y is -3.4.
                float y = 3.4f - (i / 2) * 3.4f;

                // The model is named after its role and built with four animations.
                RoleModel model = Build.Spine(view, name, x, y, "zhayan", "daxiao", "tp", "xiangxiakan").gameObject.AddComponent<RoleModel>();
                // The SkeletonAnimation is taken from the object built by Build.Spine.
                model._model = model.GetComponent<Spine.Unity.SkeletonAnimation>();

                // The area uses the model's place multiplied by 100. For example, i = 0 gives a
                // 340 by 320 button at (-190, 340) over the model at (-1.9, 3.4).
                Button area = Build.Button(areas, name, null, x * 100, y * 100, 340, 320);
                BaseButton baseButton = area.gameObject.AddComponent<BaseButton>();
                // This local is captured in each iteration, so every listener passes its own
                // area's rect to SelectRole.
                RectTransform areaRect = area.transform as RectTransform;
                area.onClick.AddListener(() => role.SelectRole(areaRect));
                if (Locked[i])
                {
                    // The icon sits toward the area's top right corner.
                    GameObject icon = Build.Image(area.gameObject, "Lock", 120, 110, 80, 80).gameObject;
                    baseButton._itemLock = icon;
                    // The same icon object goes to both the button and the model, so either script
                    // can show or hide it.
                    model._itemLock = icon;
                    lockable.Add(area.gameObject);
                }
            }

            ButtonManager menu = Build.Menu(ui, role);
            role._btnShop = menu._btnShop;
            role._btnMoreGame = menu._btnMoreGame;
            role._blockView = Build.BlockView(ui);
            // Only the areas of locked roles are passed in, which with the current Locked values
            // means indices 3 to 5.
            role._lockItemHandler = Build.LockHandler(null, UnlockManager.IAP_TYPE.CHARACTERS, lockable.ToArray());
        }
    }
}
