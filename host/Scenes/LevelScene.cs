// The "LevelSence" scene as Unity would load it: camera, background canvas, the board root
// (M_GamePlay at the world origin) and the level's managers with their Inspector fields, the
// header (UIHeadManager), the level menu with its tools, and the prefabs they are handed.
using UnityEngine;
using UnityEngine.UI;
using Host.Prefabs;
using static Host.Assets;
using static Host.Prefabs.Kit;
using static Host.Prefabs.LevelKit;

namespace Host.Scenes
{
    /// <summary>
    /// Program.Boot calls RegisterAssets once per boot, before any scene is registered, and
    /// registers Build as the builder for "LevelSence", which is build index 2. This file has no
    /// state of its own: every call to Build creates a fresh set of objects.
    /// </summary>
    public static class LevelScene
    {
        /// <summary>Resources the level uses that must exist before any scene runs (PoolMaster is
        /// first created on the title and preloads its effects at once).</summary>
        public static void RegisterAssets()
        {
            LevelPrefabs.RegisterPoolEffects();
        }

        /// <summary>
        /// Objects are made in dependency order. Prefabs come first, then the managers that receive
        /// them as fields, then the header and menu canvases. So every prefab reference already
        /// exists when it is assigned.
        /// </summary>
        public static void Build()
        {
            // ---- camera: orthographic, the 9x160 board fills the 1080 px width.
            MainCamera(1280f);

            // ---- background canvas
            var gpc = Canvas("GamePlayCanvas");
            UI(gpc, "BackGround");

            // ---- prefabs
            var tiles = new GameObject[7];
            // Tile colours are numbered from 1: m_Items[i] holds ColourTile(i + 1), so m_Items[0]
            // is colour 1 and m_Items[6] is colour 7.
            for (int i = 0; i < 7; i++) tiles[i] = LevelPrefabs.ColourTile(i + 1);
            // One overlay object is shared by gp.m_MultyItems[0], gp.m_MultyEffect and
            // MarchManager.m_MultyItem, so all three refer to the same prefab.
            var overlay = LevelPrefabs.Effect("MultyItems"); // m_MultyItems[0], m_MultyEffect: the stripe/cross overlay
            // The shop reaches this scene only through the BuyMoves popup built below, while
            // loading goes straight to gp.LoadingCanvas.
            var loading = LoadingCanvasPrefab.Build();
            var shop = ShopPrefab.Build();

            // ---- board root at the world origin, unscaled
            var board = new GameObject("M_GamePlay");
            board.transform.position = Vector3.zero;
            var gp = board.AddComponent<M_GamePlay>();
            gp.m_Floors = new[] { LevelPrefabs.Floor(0), LevelPrefabs.Floor(1) };
            gp.m_MultyItems = new[] { overlay, LevelPrefabs.FivePiece(), LevelPrefabs.BatPiece(), LevelPrefabs.CrossPiece() };
            gp.m_SpecialItems = new[] { LevelPrefabs.SpecialPiece(), LevelPrefabs.DragonPiece() };
            // The array order fixes each block's index: 0 Stone, 1 Lock, 2 Book, 3 SantaGift, 4
            // BombBox, 5 MagicBottle.
            gp.m_Blocks = new[] { LevelPrefabs.Stone(), LevelPrefabs.Lock(), LevelPrefabs.Book(), LevelPrefabs.SantaGift(), LevelPrefabs.BombBox(), LevelPrefabs.MagicBottle() };
            gp.m_lightning = LevelPrefabs.Effect("Lightning");
            gp.m_LightningHarvest = LevelPrefabs.Effect("LightningHarvest");
            gp.m_MultyEffect = overlay;
            gp.m_Boss = LevelPopups.Boss();
            gp.m_Tool = LevelPopups.Tool();
            // Victory is built twice under two names, so the normal and challenge victory popups
            // are separate objects.
            gp.m_PopupCanvas_Victory = LevelPopups.Victory("PopupCanvas_Victory");
            gp.m_PopupCanvas_Victory_Challenge = LevelPopups.Victory("PopupCanvas_Victory_Challenge");
            gp.m_PopupCanvas_Fail = LevelPopups.Fail();
            gp.LoadingCanvas = loading;
            gp.BuyMoves = LevelPopups.BuyMoves(shop);
            gp.m_Flag = LevelPrefabs.Flag();

            var march = new GameObject("MarchManager");
            march.AddComponent<MarchManager>().m_MultyItem = overlay;

            var moveFx = new GameObject("MoveEffectManager");
            var me = moveFx.AddComponent<MoveEffectManager>();
            me.m_ItemDeadEffect = LevelPrefabs.ItemDeadEffect();
            me.m_IceBreak = LevelPrefabs.IceBreak();
            me.ClickedSquare = LevelPrefabs.ClickedSquare();
            me.m_Corner = LevelPrefabs.Corner();
            // Nine identical linear curves from (0,0) to (1,1) fill m_CocllectCurves. That field
            // is handed to Set by its name rather than assigned directly.
            var curves = new AnimationCurve[9];
            for (int i = 0; i < 9; i++) curves[i] = AnimationCurve.Linear(0, 0, 1, 1);
            Set(me, "m_CocllectCurves", curves);

            var lmGo = new GameObject("LevelManager");
            var lm = lmGo.AddComponent<LevelManager>();
            lm.m_Items = tiles;
            // Fourteen "need_" sprites, the same count the map scene uses for its goal icons.
            lm.m_Needs = Sprites("need_", 14);
            // The boss blood popup is stored as its Transform, not its GameObject.
            lm.m_BossBlood = LevelPopups.BossBlood().transform;
            lm.m_HarvestHero = LevelPopups.HarvestHero();
            lm.m_GuideCanvas = LevelPopups.Guide();
            lm.m_GoldKey = LevelPopups.GoldKey();
            lm.m_PendItem = LevelPopups.PendItem();
            lm.m_LevelTarget = LevelPopups.LevelTarget();
            lm.m_Edge = LevelPopups.Edge();

            // MapManager is added with no fields set.
            new GameObject("MapManager").AddComponent<MapManager>();

            var score = new GameObject("ScoreManager");
            score.AddComponent<ScoreManager>().m_evaluates = LevelPopups.Evaluates();

            var sounds = new GameObject("LevelSounds");
            var musics = Node(sounds, "Musics");
            // Four looping AudioSources sit on the single Musics object, with clips
            // Sounds/Musics/Level0 to Level3. The "as AudioClip" cast leaves a clip null if that
            // resource is missing or is not an AudioClip.
            for (int i = 0; i < 4; i++)
            {
                var src = musics.AddComponent<AudioSource>();
                src.loop = true;
                src.clip = Resources.Load("Sounds/Musics/Level" + i) as AudioClip;
            }
            Node(sounds, "Audios");
            // LevelSounds is added only after its Musics and Audios children exist.
            sounds.AddComponent<LevelSounds>();

            BuildHead();
            BuildMenu();
        }

        /// <summary>The level header: Scaler/Head with goals, progress bar, boss bar, college skill,
        /// steps and score.</summary>
        static void BuildHead()
        {
            var root = Canvas("UIHead");
            var scaler = UI(root, "Scaler");
            var head = UI(scaler, "Head", 0, 1100);
            // Three goal slots, Condition1..3, at x = -150 + 150 * i, that is 0, 150 and 300. Each
            // NeedCount starts at "0/0", so show prints that until the game sets it.
            for (int i = 1; i <= 3; i++)
            {
                var cond = UI(head, "Condition" + i, -150 + 150 * i, 0);
                UI(cond, "Full");
                Label(cond, "NeedCount", "0/0");
                var need = UI(cond, "NeedItem");
                // NeedItem carries a single clip, "Punch2", lasting 0.3 s.
                Clips(need, new System.Collections.Generic.KeyValuePair<string, float>("Punch2", 0.3f));
                UI(cond, "Bg_tag");
            }
            var bar = UI(head, "ProgressBar", 0, -120);
            var gray = UI(bar, "Bar_Gray");
            // A fillAmount of 0 makes the gray bar start empty.
            gray.GetComponent<Image>().fillAmount = 0;
            UI(bar, "Bubble");
            var challenge = UI(bar, "ChallengeScore");
            Label(challenge, "Text_Score", "0");
            var stars = new GameObject[3];
            // Star1..Star3 go into uh.m_StarGos in this order.
            for (int i = 0; i < 3; i++) stars[i] = UI(bar, "Star" + (i + 1));
            var boss = UI(head, "Image_Boss", 300, -60);
            UI(boss, "Bloods");
            var cs = UI(head, "CollegeSkill", -400, -60);
            UI(cs, "HeadImg");
            Label(cs, "Collections", "0");
            UI(cs, "Image_Collection");
            UI(UI(cs, "SkillType"), "SkillType_Image");
            // CollegeSkill_N repeats CollegeSkill's images but has no Collections label.
            var csn = UI(head, "CollegeSkill_N", -400, -200);
            UI(csn, "HeadImg");
            UI(csn, "Image_Collection");
            UI(UI(csn, "SkillType"), "SkillType_Image");
            var step = UI(head, "StepOrTime", -420, 0);
            Label(step, "Step_Text", "0");
            Label(step, "Step_Text_Move", "Moves");
            Label(UI(head, "Score", 420, 0), "Score_Text", "Score:0");

            var uh = root.AddComponent<UIHeadManager>();
            // m_Stars index 0 is the unlit star and index 1 the lit one.
            uh.m_Stars = new[] { Sprite("star_off"), Sprite("star_on") };
            uh.m_SkillIcons = Sprites("skill_icon_", 12);
            uh.m_StarGos = stars;
            uh.m_Hero = LevelPopups.Hero();
            // Twelve skill head sprites, matching the twelve skill icons, are handed to Set by
            // field name.
            Set(uh, "Sprites_SkillHead", Sprites("skill_head_", 12));
        }

        /// <summary>The level menu: Menu toggle, Buttons/Music, Audio, Quit and Tools/Tool1..Tool5.</summary>
        static void BuildMenu()
        {
            // The canvas name "Meun" is the path root, e.g. "click Meun/Buttons/Quit" resolves to
            // the Quit object created below.
            var root = Canvas("Meun");
            UI(root, "Menu", 460, -1150);
            var buttons = UI(root, "Buttons", 460, -1000);
            UI(UI(buttons, "Music", 0, 0), "Image");
            UI(UI(buttons, "Audio", 0, 150), "Image");
            UI(buttons, "Quit", 0, 300);
            // The FPS label is deactivated right away, so show lists neither it nor its "40", and
            // click reports it as not active.
            var fps = Label(root, "FPS", "40");
            fps.gameObject.SetActive(false);
            var tools = Node(root, "Tools");
            var toolPark = GetMoreToolPrefab.Build();
            // MeunManager.CheckTools gives the slots their tools by how many are unlocked (with one,
            // Tool5 holds the hammer), so every slot's skeleton has the loops of all five tools.
            string[] prefixes = { "chuizi", "shou", "shaoba", "jingzi", "maozi" };
            // Twenty animations: four loops for each of the five tool prefixes.
            var toolAnims = new System.Collections.Generic.List<SkelAnim>();
            foreach (var p in prefixes)
            {
                toolAnims.Add(A(p + "_lan_JS", 0.8f));
                toolAnims.Add(A(p + "_huang_XZ_XH", 1f));
                toolAnims.Add(A(p + "_huang_XH", 1f));
                toolAnims.Add(A(p + "_lan_XH", 1f));
            }
            // The slots sit at x = -400 + 200 * i, that is -400, -200, 0, 200 and 400. Each starts
            // on its own prefix's "_huang_XH" loop, and all five ToolManagers share the one
            // toolPark prefab.
            for (int i = 0; i < 5; i++)
            {
                var t = Node(tools, "Tool" + (i + 1), -400 + 200 * i, -1100);
                t.tag = "ToolButton";
                // ToArray gives each slot's skeleton its own copy of the twenty animations.
                Skel(t, "Tool" + (i + 1), prefixes[i] + "_huang_XH", true, toolAnims.ToArray());
                UI(t, "Button");
                var bf = Node(t, "BoneFollower");
                Label(bf, "Text_Count", "0");
                UI(bf, "Image");
                t.AddComponent<ToolManager>().m_ItemPark = toolPark;
            }
            var mm = root.AddComponent<MeunManager>();
            mm.ExitLevelCanvas = ExitLevel();
        }

        /// <summary>MeunManager.ExitLevelCanvas: the exit popup (ExitLevelManager) with its close and
        /// exit buttons and their labels.</summary>
        static GameObject ExitLevel()
        {
            // Two objects are named Scaler, one inside the other, so the exit label's path runs
            // ExitLevelCanvas/Scaler/Scaler/Background_Level/Exit/Text. Resolve matches names
            // level by level, so the repeat needs no [i] index.
            var root = CanvasPrefab("ExitLevelCanvas");
            var scaler = UI(root, "Scaler");
            UI(scaler, "Curtain");
            var inner = UI(scaler, "Scaler");
            Label(UI(inner, "Button_Close", 400, 600), "Text", "X");
            var bg = UI(inner, "Background_Level");
            Label(bg, "Text", "Leave this level?", 0, 200);
            Label(UI(bg, "Exit", 0, -300), "Text", "Exit");
            root.AddComponent<ExitLevelManager>();
            return root;
        }
    }
}
