/*
 * Registers a builder for SceneHome that creates the background, the title and role animations,
 * the play button, the bottom buttons and the menu, and hands each to a field of SceneHomeManager,
 * whose handlers the buttons call.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>SceneHome: title, role intro and play button, bottom buttons and the menu.</summary>
    public static class HomeScene
    {
        public static void Register()
        {
            SceneManager.RegisterScene("SceneHome", Make);
        }

        static void Make()
        {
            Build.SceneBasics();
            SceneHomeManager home = Build.Go("SceneHomeManager").AddComponent<SceneHomeManager>();
            home._listPreLoadTexture = Build.Preload("Home/Art/Bg/bg.png", "Home/UI/play.png", "Home/Art/Title/biaoti.png", "Home/Art/Model/zhuyeren.png");
            home._bgMusic = Build.Clip(Sounds.Music);

            home._background = Build.Sprite(null, "Background");
            home._title = Build.Spine(null, "Title", 0, 3.2f, "biaoti", "daiji");
            home._role = Build.Spine(null, "Role", 0, -0.5f, "ren", "daiji");

            Canvas canvas = Build.Canvas("HomeCanvas");
            home._homeCanvas = canvas;
            GameObject ui = canvas.gameObject;
            home._btnPlay = Build.Button(ui, "BtnPlay", home.OnClickPlay, 0, -380, 260, 160).transform;

            // The bottom buttons sit in one group at canvas y -600, placed 130 apart: shop at
            // -130, more games at 0 and Facebook at 130.
            GameObject bottom = Build.Go("BottomButtons", ui, 0, -600);
            ButtonManager menu = Build.Menu(ui, home);
            Button shop = Build.Button(bottom, "BtnShop", home.ShowShop, -130, 0);
            // More games and Facebook call the menu's handlers, while shop calls the home
            // manager's own.
            Button moreGame = Build.Button(bottom, "BtnMoreGame", menu.MoreGameOnClick, 0, 0);
            Button facebook = Build.Button(bottom, "BtnFacebook", menu.FacebookOnClick, 130, 0);
            home._btnShop = shop.transform;
            home._btnMoreGame = moreGame.transform;
            home._btnFacebook = facebook.transform;
            // Only shop and Facebook go in this array; the more-games button is kept apart in its
            // own field.
            home._bottomBtns = new RectTransform[] { shop.transform as RectTransform, facebook.transform as RectTransform };

            home._blockView = Build.BlockView(ui);
            home._lockItemHandler = Build.LockHandler(null);
        }
    }
}
