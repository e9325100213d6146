// The "MapSence" scene as Unity would load it: the camera; "Maps" (MapsManager) with the scrolling
// map (Scaler/Panel with a ScrollRect, MapChild/map_Level with Levels, the map skeleton m_Map, the
// ExMap button, the rocket NextMapButton and the Step marker); MapSource; MapSounds; the header
// (HeadInMap); the menu (MeunManager); and the prefabs those hand out (marker, level popup, hearts,
// shop, wheel, special offer, pack popup, unlock popup, map guide, LoadingCanvas).
using UnityEngine;
using UnityEngine.UI;
using Host.Prefabs;
using static Host.Prefabs.Kit;

namespace Host.Scenes
{
    /// <summary>
    /// Build is registered under "MapSence", build index 1. Like the level scene, each call creates
    /// all the objects anew.
    /// </summary>
    public static class MapScene
    {
        public static void Build()
        {
            // No argument is passed here, unlike the level scene's MainCamera(1280f).
            MainCamera();

            // ---- prefabs
            var loading = LoadingCanvasPrefab.Build();
            // videoNotReady goes to GetMore, PackPopup and TurnTable. The one shop object goes to
            // GetMore, GetMorePreItem, UnlockMap, TurnTable and the header.
            var videoNotReady = VideoNotReadyPrefab.Build();
            var shop = ShopPrefab.Build();
            var getMore = GetMorePrefab.Build(shop, videoNotReady);
            var popup = MapPopups.LevelPopup(getMore, GetMorePreItemPrefab.Build(shop));
            var offer = MapPopups.SpecialOffer();

            // ---- shared resources
            var source = new GameObject("MapSource").AddComponent<MapSource>();
            // Goal icons indexed by the level file's CIN type (0..13, 13 = dragon egg).
            source.m_collections = Assets.Sprites("goal_", 14);
            // MapSource also holds the LoadingCanvas built above.
            source.m_LoadingCanvas = loading;
            MapSoundsObject();

            // ---- the map
            var maps = new GameObject("Maps");
            // The chain Maps/Scaler/Panel/MapChild is made with Rect, and the map content hangs
            // under MapChild.
            var scaler = Rect(maps, "Scaler");
            var panel = Rect(scaler, "Panel");
            var mapChild = Rect(panel, "MapChild");
            // The ScrollRect on Panel moves MapChild horizontally only.
            var scroll = panel.AddComponent<ScrollRect>();
            scroll.content = mapChild.GetComponent<RectTransform>();
            scroll.horizontal = true;
            scroll.vertical = false;
            var mapLevel = Node(mapChild, "map_Level");
            Node(mapLevel, "Levels");
            // The map skeleton starts on "JN_RC" with looping off.
            Skel(Node(mapLevel, "m_Map"), MapSkeleton("Map0"), "JN_RC", false);
            // Along the map, ExMap sits at x -1300, TestLevel at -1100 and NextMapButton at 1300.
            var ex = Node(mapLevel, "ExMap", -1300, 0);
            SpriteR(ex, "exmap");
            // The Box gives ExMap the collider that Program.Click needs in order to send mouse
            // down and up to it.
            Box(ex, 200, 200);
            ex.AddComponent<ExButton>();
            var step = Node(mapLevel, "Step");
            // The Step marker loops "xunhuan", and its HeadImg hangs under Step/bone.
            Skel(step, Assets.Skeleton("Step", null, Assets.Anim("xunhuan", 1f)), "xunhuan", true);
            SpriteR(Node(Node(step, "bone"), "HeadImg"), "head");
            // ScreenShot hangs on Scaler, outside the scrolled MapChild, so it stays put while the
            // map scrolls.
            Button(scaler, "ScreenShot", "ScreenShot", 400, 800);
            var test = Node(mapLevel, "TestLevel", -1100, 0);
            Box(test, 200, 200);

            var next = Node(mapLevel, "NextMapButton", 1300, 0);
            next.tag = "NextButton";
            Skel(next, NextSkeleton("NextMap"));
            Box(next, 300, 300);
            var helpers = Node(next, "Helpers", 0, 180);
            // The three helpers sit 180 above the rocket at x -140, 0 and 140. Each HelperManager
            // gets the Image components of its own three children.
            for (int i = 0; i < 3; i++)
            {
                var h = Node(helpers, "Helper" + (i + 1), -140 + 140 * i, 0);
                var hm = h.AddComponent<HelperManager>();
                hm.m_Image_Helper = UI(h, "Image_Helper").GetComponent<Image>();
                hm.m_Image_Head = UI(h, "Image_Head").GetComponent<Image>();
                hm.m_Image_Full = UI(h, "Image_Full").GetComponent<Image>();
            }

            // MapsManager is added only after every object it refers to has been built.
            var mm = maps.AddComponent<MapsManager>();
            mm.m_PopupCanvas = popup;
            mm.Step = step;
            mm.Level = LevelMarker();
            mm.PackPopup = MapPopups.PackPopup(videoNotReady);
            mm.SpecialOffer = offer;
            mm.m_MapsAssetes = new[] { MapSkeleton("Map0"), MapSkeleton("Map1"), MapSkeleton("Map2"), MapSkeleton("Map3") };
            mm.NextMapButton = next;
            mm.TestLevel = test;

            // NextButton is added after MapsManager so that it can be handed mm.
            var nb = next.AddComponent<NextButton>();
            nb.m_mapManager = mm;
            nb.m_GuideCavas = MapPopups.GuideInMap();
            nb.m_UnlockCanvas = MapPopups.UnlockMap(shop);
            nb.m_ComingSoonAssetes = Assets.Skeleton("ComingSoon", null, Assets.Anim("GO_W_xunhuan2", 1.5f));

            BuildHead(getMore, offer, MapPopups.TurnTable(shop, videoNotReady), shop);
            BuildMenu();
        }

        /// <summary>A chapter's map skeleton: enter "JN_RC", loop "JN_XH", leave "JN_TC".</summary>
        static SkeletonDataAsset MapSkeleton(string name)
        {
            // Animation lengths: enter 1 s, loop 2 s, leave 0.6 s.
            return Assets.Skeleton(name, null, Assets.Anim("JN_RC", 1f), Assets.Anim("JN_XH", 2f), Assets.Anim("JN_TC", 0.6f));
        }

        /// <summary>The rocket: idle loops, and the chapter unlock "GO_W_jiesuo".</summary>
        static SkeletonDataAsset NextSkeleton(string name)
        {
            return Assets.Skeleton(name, null, Assets.Anim("GO_W_xunhuan", 1.5f), Assets.Anim("GO_zhangjie_xunhuan", 1.5f), Assets.Anim("GO_W_jiesuo", 2f));
        }

        /// <summary>The level marker prefab: the root takes the tap (collider); child "Level" holds
        /// LevelInMap with the stone skeleton, BoneFollower/Text_Level (TextMesh), LevelImg and
        /// Star1..3 (Spine "XX_RC"/"XX_XH", each with a still StarImg).</summary>
        static GameObject LevelMarker()
        {
            // WorldPrefab passes the new root to this builder. The Box on the root is the tap
            // target, while the visuals hang under the child "Level".
            return WorldPrefab("Level", root =>
            {
                Box(root, 200, 200);
                var level = Node(root, "Level");
                var stone = Skel(level, Assets.Skeleton("LevelStone", null,
                    Assets.Anim(M_Functions.Level_Normal_P_in, 0.6f), Assets.Anim(M_Functions.Level_Normal_P_loop, 1.5f),
                    Assets.Anim(M_Functions.Level_Normal_P_out, 0.5f), Assets.Anim(M_Functions.Level_Normal_unlock, 0.8f)));
                var lm = level.AddComponent<LevelInMap>();
                lm.m_AStone = stone;
                // The boss stone has seven animations: normal in, loop and out, the "P" in, loop
                // and out, and unlock.
                lm.m_BossLevelAssetes = Assets.Skeleton("BossLevelStone", null,
                    Assets.Anim(M_Functions.Level_BOSS_N_in, 0.6f), Assets.Anim(M_Functions.Level_BOSS_N_loop, 1.5f),
                    Assets.Anim(M_Functions.Level_BOSS_N_out, 0.5f), Assets.Anim(M_Functions.Level_BOSS_P_in, 0.6f),
                    Assets.Anim(M_Functions.Level_BOSS_P_loop, 1.5f), Assets.Anim(M_Functions.Level_BOSS_P_out, 0.5f),
                    Assets.Anim(M_Functions.Level_BOSS_unlock, 0.8f));
                var bone = Node(level, "BoneFollower");
                // Text_Level starts empty, so show prints "" for it until LevelInMap sets the
                // number.
                lm.m_Text_Level = Mesh(bone, "Text_Level", "");
                SpriteR(Node(level, "LevelImg"), "level_img");
                var starData = Assets.Skeleton("MapStar", null,
                    Assets.Anim(M_Functions.Star_Shining_in_map, 0.5f), Assets.Anim(M_Functions.Star_Shining_loop_map, 1f));
                var stars = new SkeletonAnimation[3];
                // Stars sit at x -60, 0 and 60, at y 90, and all three share one skeleton asset.
                for (int i = 0; i < 3; i++)
                {
                    var star = Node(level, "Star" + (i + 1), -60 + 60 * i, 90);
                    stars[i] = Skel(star, starData);
                    SpriteR(Node(star, "StarImg"), "star");
                }
                // Each star is stored twice, as its GameObject in Star1..3 and as its
                // SkeletonAnimation in m_AStar1..3.
                lm.Star1 = stars[0].gameObject;
                lm.Star2 = stars[1].gameObject;
                lm.Star3 = stars[2].gameObject;
                lm.m_AStar1 = stars[0];
                lm.m_AStar2 = stars[1];
                lm.m_AStar3 = stars[2];
            });
        }

        /// <summary>The header: Scaler/Head/{Golds/Gold_Text, Heart/{Heart_Text (timer),
        /// Heart_Image/{Heart_Text (count), Image (unlimited)}, Add_button}}, Scaler/SpecialOfferButton
        /// (with its compact time label) and Scaler/TurnRewardButton (with the wheel skeleton).</summary>
        static void BuildHead(GameObject getMore, GameObject offer, GameObject wheel, GameObject shop)
        {
            // Two objects are named Heart_Text: Head/Heart/Heart_Text is the timer and
            // Head/Heart/Heart_Image/Heart_Text is the count. They have different parents, so
            // their paths need no [i].
            var root = Canvas("HeadInMap");
            var scaler = Rect(root, "Scaler");
            var head = UI(scaler, "Head", 0, 850);
            var golds = UI(head, "Golds", 300, 0);
            Label(golds, "Gold_Text", "0");
            var heart = UI(head, "Heart", -300, 0);
            Label(heart, "Heart_Text", "");
            var heartImage = UI(heart, "Heart_Image", -100, 0);
            Label(heartImage, "Heart_Text", "");
            UI(heartImage, "Image");
            UI(heart, "Add_button", 100, 0);
            var offerButton = Button(scaler, "SpecialOfferButton", "Special Offer", -400, 500);
            // SpecialOfferTimeLeft is attached to the label itself, so it sits on the Text_Time
            // object.
            Label(offerButton, "Text_Time", "", 0, -80).gameObject.AddComponent<SpecialOfferTimeLeft>();
            var spin = Button(scaler, "TurnRewardButton", "Lucky Wheel", -400, 300);
            // Spin, under TurnRewardButton, holds the wheel skeleton with its two loops, "ZP_XH"
            // and "ZP_XH2".
            Skel(Node(spin, "Spin"), Assets.Skeleton("Wheel", null, Assets.Anim("ZP_XH", 1f), Assets.Anim("ZP_XH2", 1f)));
            var hm = root.AddComponent<HeadInMap>();
            hm.GetMore = getMore;
            hm.m_SpecialOffer = offer;
            hm.m_TurnRewardTable = wheel;
            hm.Shop = shop;
        }

        /// <summary>The menu: Menu (toggle) and Buttons/{Music/Image, Audio/Image, Quit} (on/off images).</summary>
        static void BuildMenu()
        {
            // This menu mirrors the level's, but Quit is made with Button and no ExitLevelCanvas
            // is handed to MeunManager.
            var root = Canvas("Meun");
            UI(root, "Menu", 460, -850);
            var buttons = UI(root, "Buttons", 460, -700);
            UI(UI(buttons, "Music"), "Image");
            UI(UI(buttons, "Audio", 0, 150), "Image");
            Button(buttons, "Quit", "Quit", 0, 300);
            var fps = Label(root, "FPS", "40");
            fps.gameObject.SetActive(false);
            root.AddComponent<MeunManager>();
        }
    }
}
