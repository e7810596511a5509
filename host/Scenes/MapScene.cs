/*
 * Registers a builder under the name "SceneMap" that creates the map scene when it is loaded. Make
 * first creates the manager, then a zooming layer that holds a background, the particle system
 * and, for each station, a model anchor, a sign and a hidden cover. It then adds an entry button
 * for each station on a canvas inside that layer, and finally the menu, block view and lock
 * handler on a screen canvas. Stations, Spots, Sounds.MapVo and the manager's MAP_ENTRY_TYPE are
 * all matched by index.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>
    /// SceneMap: the map layer (background, a model anchor, sign, cover and entry area per station, the click particle)
    /// that zooms to a station, and the menu on a screen canvas.
    /// </summary>
    public static class MapScene
    {
        static readonly string[] Stations = { "Beard", "Hair", "Leg" };
        /// <summary>
        /// Map positions in world units, one for each entry of Stations in the same order.
        /// </summary>
        static readonly Vector2[] Spots = { new Vector2(-1.8f, 3.2f), new Vector2(1.8f, 0.4f), new Vector2(-1.6f, -2.6f) };

        public static void Register()
        {
            SceneManager.RegisterScene("SceneMap", Make);
        }

        static void Make()
        {
            SceneMapManager map = Station.FrontManager<SceneMapManager>("SceneMapManager", "Map/Art/Bg/bg.png");

            GameObject layer = Build.Go("MapLayer");
            map._mapLayer = layer;
            map._background = Build.Sprite(layer, "Background");
            MapViewController view = layer.AddComponent<MapViewController>();
            // One particle system is shared by all three entry areas.
            Particle2DSystem particle = Build.Add<Particle2DSystem>(layer, "Particle");

            Transform[] anchors = new Transform[3];
            Transform[] signs = new Transform[3];
            map._listCover = new GameObject[3];
            // The loops are fixed at 3, so Stations, Spots and the arrays below must each hold at
            // least three entries.
            for (int i = 0; i < 3; i++)
            {
                anchors[i] = Build.Go("Model" + Stations[i], layer, Spots[i].x, Spots[i].y).transform;
                // Each sign sits up and to the right of its anchor. For example, Spots[0] (-1.8,
                // 3.2) puts the sign at (-0.8, 4.4).
                signs[i] = Build.Sprite(layer, "Sign" + Stations[i], Spots[i].x + 1, Spots[i].y + 1.2f).transform;
                GameObject cover = Build.Sprite(layer, "Cover" + Stations[i], Spots[i].x, Spots[i].y).gameObject;
                // Covers start hidden; the manager only gets them through _listCover.
                cover.SetActive(false);
                map._listCover[i] = cover;
            }
            view._beardModel = anchors[0];
            view._hairModel = anchors[1];
            view._legModel = anchors[2];
            view._signBeard = signs[0];
            view._signHair = signs[1];
            view._signLeg = signs[2];

            // The entry areas sit on a canvas inside the layer, so they zoom with it.
            GameObject entries = Build.Canvas("EntryCanvas", layer).gameObject;
            map._listEntry = new Button[3];
            for (int i = 0; i < 3; i++)
            {
                // The button's position is the station's spot multiplied by 100 into canvas
                // pixels. For example, Spots[1] (1.8, 0.4) gives a 300 by 300 area centred at
                // (180, 40).
                Button entry = Build.Button(entries, Stations[i], null, Spots[i].x * 100, Spots[i].y * 100, 300, 300);
                MapBtnArea area = entry.gameObject.AddComponent<MapBtnArea>();
                // The cast gives entry i the enum value numbered i, so Stations must stay in the
                // same order as that enum.
                area._entryType = (SceneMapManager.MAP_ENTRY_TYPE)i;
                area._particle = particle;
                area._vo = Build.Clip(Sounds.MapVo[i]);
                map._listEntry[i] = entry;
            }

            GameObject ui = Build.Canvas("MapCanvas").gameObject;
            ButtonManager menu = Build.Menu(ui, map);
            map._btnShop = menu._btnShop;
            map._btnMoreGame = menu._btnMoreGame;
            map._blockView = Build.BlockView(ui);
            // No parent is passed; the handler is set for the LEVELS purchase type.
            map._lockItemHandler = Build.LockHandler(null, UnlockManager.IAP_TYPE.LEVELS);
        }
    }
}
