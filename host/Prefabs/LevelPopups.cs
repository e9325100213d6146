// Level-side popups and actors as Unity prefabs: victory (normal and challenge), fail, buy moves,
// exit level, the harvest hero, the guide overlay, the boss, the tool animation, the boss health
// pip and the star/praise animations ScoreManager spawns.
using UnityEngine;
using UnityEngine.UI;
using static Host.Assets;
using static Host.Prefabs.Kit;
using static Host.Prefabs.LevelKit;

namespace Host.Prefabs
{
    /// <summary>
    /// Each builder lays out the child names and offsets, then attaches the manager script and
    /// hands it any prefabs or sprites it needs.
    /// </summary>
    public static class LevelPopups
    {
        /// <summary>root(Canvas)/Scaler/{Curtain, Scaler/{Button_Close, Background_Level}}; returns Background_Level.</summary>
        static GameObject Shell(GameObject root)
        {
            // Curtain is created before the inner Scaler, so as the earlier sibling it draws
            // beneath the close button and the background.
            var scaler = UI(root, "Scaler");
            UI(scaler, "Curtain");
            var inner = UI(scaler, "Scaler");
            UI(inner, "Button_Close", 400, 600);
            return UI(inner, "Background_Level");
        }

        /// <summary>
        /// Shared by the normal and challenge victory popups; only the root name differs.
        /// </summary>
        public static GameObject Victory(string name)
        {
            var root = CanvasPrefab(name);
            var bg = Shell(root);
            UI(bg, "Next", 0, -400);
            var stars = UI(bg, "Stars_lighting", 0, 300);
            // Stars sit at x -200, 0 and 200, and the middle one is raised 40 above the outer two.
            UI(stars, "Star1", -200, 0); UI(stars, "Star2", 0, 40); UI(stars, "Star3", 200, 0);
            Label(UI(bg, "LevelInfo", 0, 500), "Text_Level", "Level");
            Label(UI(bg, "Score", 0, 0), "Text_ScoreCount", "0");
            root.AddComponent<PopupManager_Victory>();
            return root;
        }

        public static GameObject Fail()
        {
            var root = CanvasPrefab("PopupCanvas_Fail");
            var bg = Shell(root);
            UI(bg, "TryAgain", 0, -400);
            Label(UI(bg, "LevelInfo", 0, 500), "Text_Level", "Level");
            var fail = root.AddComponent<PopupManager_Fail>();
            // This popup is given no get-moves popup, so m_GetMovesPopup stays null.
            fail.m_GetMovesPopup = null;
            return root;
        }

        public static GameObject BuyMoves(GameObject shop)
        {
            var root = CanvasPrefab("BuyMoves");
            var bg = Shell(root);
            var playOn = UI(bg, "PlayOn", 0, -400);
            Label(UI(playOn, "GoldBar"), "Text_Count", "80");
            Label(bg, "Text_Detail", "You are out of moves!", 0, 300);
            var goals = UI(bg, "Goals", -300, 0);
            // Goals sits at x -300 and GoalN at (N-1)*200 inside it, so the three land at -300,
            // -100 and 100 on the background.
            for (int i = 1; i <= 3; i++)
            {
                var g = UI(goals, "Goal" + i, (i - 1) * 200, 0);
                UI(g, "Target");
                Label(g, "Text_Count", "0/0");
                UI(g, "Image");
                UI(g, "Image_Leak");
                UI(g, "Image_Full");
            }
            // The boss goal sits at the background's centre, beside the Goals row under the same
            // parent.
            var boss = UI(bg, "GoalBoss", 0, 0);
            UI(boss, "Bloods");
            var bm = root.AddComponent<BuyMovesManager>();
            bm.Shop = shop;
            return root;
        }

        /// <summary>The harvest hero: enters ("ruchang", event "yuanjian"), loops, leaves ("tuichang").</summary>
        public static GameObject HarvestHero()
        {
            var root = Prefab("Hero_Harvest");
            // The entry clip "ruchang" carries the "yuanjian" event at 0.8 of its 1.2 length; the
            // loop and exit clips carry none.
            Skel(root, "Hero_Harvest", null, false,
                A("ruchang", 1.2f).Ev("yuanjian", 0.8f), A("xunhuan", 1f), A("tuichang", 0.8f));
            var curtain = Node(root, "Curtain");
            SpriteR(curtain, "curtain");
            root.AddComponent<Hero_HarvestManager>();
            return root;
        }

        /// <summary>The in-level guide overlay (GuideCanvasManager) with its window, hero and finger.</summary>
        public static GameObject Guide()
        {
            var root = CanvasPrefab("GuideCanvas");
            var active = UI(root, "Canvas_Active");
            var scaler = UI(active, "Scaler_NO");
            var win = UI(scaler, "Image_Active");
            UI(win, "Image_Right"); UI(win, "Image_Left"); UI(win, "Image_Up"); UI(win, "Image_Down");
            UI(scaler, "Image_Button");
            var hero = UI(scaler, "HeroUI");
            var heroSkel = Node(hero, "Hero");
            // The guide hero starts on "ren_RC" without looping.
            Skel(heroSkel, "GuideHero", "ren_RC", false, A("ren_RC", 0.6f), A("ren_XH", 1f), A("ren_TC", 0.5f));
            var text = UI(hero, "GuideText");
            UI(UI(text, "GuideBg"), "GuideArrow");
            Label(text, "Text", "");
            // FingerRoot hangs off the canvas root, beside Canvas_Active rather than inside it.
            var finger = Node(root, "FingerRoot");
            var f = Node(finger, "Finger");
            Skel(f, "Finger", "SZ_HD_RC", false, A("SZ_HD_RC", 0.4f), A("SZ_HD_XH", 0.6f), A("SZ_HD_TC", 0.4f));
            var gm = root.AddComponent<GuideCanvasManager>();
            // m_Finger is FingerRoot, the parent, not the Finger node that holds the skeleton.
            gm.m_Finger = finger;
            return root;
        }

        /// <summary>The boss: one skin per map ("ZJ_n"); enters with "zhenpin", casts with "shifa".</summary>
        public static GameObject Boss()
        {
            var root = Prefab("Boss");
            // Ten skins, "ZJ_0" to "ZJ_9"; index 3 gives "ZJ_3", and no index above 9 has a skin.
            var skins = new string[10];
            for (int i = 0; i < skins.Length; i++) skins[i] = "ZJ_" + i;
            Skel(root, "Boss", skins, "boss_ruchang", false,
                A("boss_ruchang", 1.2f).Ev("zhenpin", 0.6f), A("boss_xunhuan", 1.5f), A("boss_beigongji", 0.6f),
                A("boss_fangyu", 0.6f), A("boss_jineng", 1.2f).Ev("shifa", 0.6f), A("boss_siwang", 1f),
                A("boss_tuichang", 1f), A("boss_siwang_xunhuan", 1f), A("boss_suiji", 0.8f), A("boss_suiji2", 0.8f));
            var bm = root.AddComponent<BossManager>();
            // The fog is its own prefab root, not a child of the boss, and is reached only through
            // m_BossFog. Its "wu" clip fires the same "shifa" event name as the boss's
            // "boss_jineng" cast.
            var fog = Prefab("BossFog");
            Skel(fog, "BossFog", "wu", false, A("wu", 1f).Ev("shifa", 0.5f));
            bm.m_BossFog = fog;
            return root;
        }

        /// <summary>M_GamePlay.m_Tool: the tool animation (ToolAnimation) with the tools' Spine names.</summary>
        public static GameObject Tool()
        {
            var root = Prefab("Tool");
            // Clip names come from M_Functions constants, so changing one there renames the clip
            // here too. Only the hammer, the broom and the magic cap's entry clip carry a "launch"
            // event.
            Skel(root, "Tool", null, false,
                A(M_Functions.Tool_Hammer_Launch, 0.8f).Ev("launch", 0.5f),
                A(M_Functions.Tool_FlyBroom_Launch, 0.8f).Ev("launch", 0.4f),
                A(M_Functions.Tool_MagicCap_Launch_In, 0.5f).Ev("launch", 0.4f),
                A(M_Functions.Tool_MagicCap_Launch_Loop, 0.6f), A(M_Functions.Tool_MagicCap_Launch_Out, 0.4f),
                A(M_Functions.Tool_Mirror_Launch_Top, 0.8f), A(M_Functions.Tool_Mirror_Launch_Middle, 0.8f),
                A(M_Functions.Tool_Mirror_Launch_Bottom, 0.8f),
                A(M_Functions.Tool_Hand_Launch_In, 0.3f), A(M_Functions.Tool_Hand_Launch_Loop, 0.6f),
                A(M_Functions.Tool_Hand_Move_In, 0.3f), A(M_Functions.Tool_Hand_Move_Loop, 0.6f), A(M_Functions.Tool_Hand_Move_Out, 0.3f));
            root.AddComponent<ToolAnimation>();
            return root;
        }

        /// <summary>LevelManager.m_BossBlood: one health pip (Image with a "full" Image).</summary>
        public static GameObject BossBlood()
        {
            var root = Prefab("BossBlood");
            // The RectTransform replaces the plain Transform before the Image is added, so the pip
            // lays out as a UI element.
            root.AddComponent<RectTransform>();
            root.AddComponent<Image>();
            UI(root, "full");
            var b = root.AddComponent<BloodManager>();
            b.m_skillBloodSprite = Sprite("blood_skill");
            return root;
        }

        /// <summary>ScoreManager.m_evaluates: [0..2] combo praise, [3] UI star, [4] victory star.</summary>
        public static GameObject[] Evaluates()
        {
            // names and starts run in parallel and must both hold five entries to match r and the
            // loop bound; entries 3 and 4 have no start clip.
            var r = new GameObject[5];
            var names = new[] { "Evaluate1", "Evaluate2", "Evaluate3", "StarUI", "StarVictory" };
            var starts = new[] { "1_dang", "2_dang", "3_dang", null, null };
            for (int i = 0; i < 5; i++)
            {
                var go = Prefab(names[i]);
                // All five prefabs get all eight clips, whichever one each of them plays.
                Skel(go, names[i], starts[i], false,
                    A("1_dang", 1f), A("2_dang", 1f), A("3_dang", 1f), A("UI_xingxing", 0.6f),
                    A("shengli_tanchuang_ruchang", 0.6f), A("shengli_tanchuang_xunhuan", 1f),
                    A(M_Functions.Star_Shining_in_map, 0.5f), A(M_Functions.Star_Shining_loop_map, 1f));
                go.AddComponent<EvaluateAnim>();
                var star = Node(go, "StarImg");
                SpriteR(star, "star");
                r[i] = go;
            }
            return r;
        }

        /// <summary>LevelManager.m_GoldKey: a hidden key (GoldKeyManager) with its find effect.</summary>
        public static GameObject GoldKey()
        {
            var root = Prefab("GoldKey");
            SpriteR(root, "key_big");
            Clips(root, new System.Collections.Generic.KeyValuePair<string, float>("Punch_Key", 0.4f));
            var gk = root.AddComponent<GoldKeyManager>();
            gk.m_smallKey = Sprite("key_small");
            // KeyFind is a separate prefab root, not a child of the key, and is held only through
            // m_KeyFind.
            var fx = Prefab("KeyFind");
            Skel(fx, "KeyFind", "guang", false, A("guang", 0.6f));
            gk.m_KeyFind = fx;
            return root;
        }

        /// <summary>LevelManager.m_PendItem: the sun/cloud (PendItemManager) whose events drive pending.</summary>
        public static GameObject PendItem()
        {
            var root = Prefab("PendItem");
            // The sun's entry carries two events, "yun" at 0.4 and "diban_ruchang" at 0.7, and its
            // exit carries "DL_yuanjian" at 0.3. The cloud clips carry none.
            Skel(root, "PendItem", null, false,
                A("taiyang_ruchang", 1f).Ev("yun", 0.4f).Ev("diban_ruchang", 0.7f), A("taiyang_xunhuan", 1f),
                A("taiyang_tuichang", 0.6f).Ev("DL_yuanjian", 0.3f), A("yun_xunhuan", 1f), A("yun_tuichang", 0.5f));
            root.AddComponent<PendItemManager>();
            return root;
        }

        /// <summary>LevelManager.m_LevelTarget: the goal banner shown at the start.</summary>
        public static GameObject LevelTarget()
        {
            var root = CanvasPrefab("LevelTarget");
            var inner = UI(UI(root, "Scaler"), "Scaler");
            var shadow = UI(inner, "shadow");
            Label(UI(shadow, "violetBg"), "Text_Goals", "");
            root.AddComponent<LevelTargetManager>();
            return root;
        }

        /// <summary>LevelManager.m_Edge: a board edge sprite.</summary>
        public static GameObject Edge()
        {
            var root = Prefab("Edge");
            SpriteR(root, "edge");
            return root;
        }

        /// <summary>UIHeadManager.m_Hero: the hero that warns at five moves left ("5moves"); child "Bone".</summary>
        public static GameObject Hero()
        {
            var root = Prefab("Hero");
            Skel(root, "Hero", null, false, A("5moves", 1.5f), A("xunhuan", 1f));
            // Bone sits 200 above the hero's origin.
            Node(root, "Bone", 0, 200);
            root.AddComponent<HeroManager>();
            return root;
        }
    }
}
