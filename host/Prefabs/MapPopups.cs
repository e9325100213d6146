// The map's popup prefabs: the level popup (PopupManager with its goals and booster slots), the
// special offer, the lucky wheel (TurnTableManager, its TableManager slice, candle light and
// PopupReward), the reward pack popup, the map unlock popup with its friend slot, and the map guide.
// Child names are the ones the scripts look up.
using UnityEngine;
using UnityEngine.UI;
using static Host.Prefabs.Kit;

namespace Host.Prefabs
{
    /// <summary>
    /// Builds the map's popup prefabs as GameObject trees whose child names the attached scripts
    /// look up, then adds each script and fills its Inspector references after the children exist.
    /// Every builder passes a filling callback to Prefab. TurnTable and UnlockMap build their
    /// sub-prefabs first, outside that callback, so the finished objects can be stored in the
    /// script's fields. Prefabs shared with other screens, such as the shop, the hearts popup and
    /// VideoNotReady, come in as parameters and are not built here, so one object can back several
    /// popups.
    /// </summary>
    public static class MapPopups
    {
        /// <summary>PopupCanvas (PopupManager): Scaler/Scaler/Button_Close and Background_Level with
        /// Play, LevelInfo/Text_Level, Stars_lighting/Star1..3, Goals (paper Image) with Goal1..3
        /// {Text_Count, Target}, Image_Boss (hidden), Image_Type, Text_GoalInfo, Line/Text_head, and
        /// PreItems/PreItems1..4 {Bottom/{Text, Image}, Item, Lock, Active}.</summary>
        public static GameObject LevelPopup(GameObject getMore, GameObject getMorePreItem)
        {
            return Prefab("PopupCanvas", root =>
            {
                var body = Body(root);
                Button(body, "Button_Close", "X", 450, 700);
                var bg = UI(body, "Background_Level");
                Button(bg, "Play", "Play", 0, -650);
                Label(Rect(bg, "LevelInfo", 0, 600), "Text_Level", "");
                var stars = Rect(bg, "Stars_lighting", 0, 450);
                // Star i sits at x = -200 + 100·i, so Star1..3 land at -100, 0 and 100 on the row.
                for (int i = 1; i <= 3; i++) UI(stars, "Star" + i, -200 + 100 * i, 0);
                var goals = UI(bg, "Goals", 0, 150);
                for (int i = 1; i <= 3; i++)
                {
                    // Goal i sits at x = -600 + 300·i, which gives -300, 0 and 300; each goal
                    // holds a Target image and a Text_Count label 100 below it.
                    var g = Rect(goals, "Goal" + i, -600 + 300 * i, 0);
                    UI(g, "Target");
                    Label(g, "Text_Count", "", 0, -100);
                }
                // The boss image is created inactive, so the goal panel starts without it.
                UI(goals, "Image_Boss").SetActive(false);
                UI(goals, "Image_Type", 350, 200);
                Label(goals, "Text_GoalInfo", "", 0, -200);
                // Line is an image at y 200 above the goals, and Text_head is its label child.
                Label(UI(goals, "Line", 0, 200), "Text_head", "Goals");
                var pre = Rect(bg, "PreItems", 0, -350);
                for (int i = 1; i <= 4; i++)
                {
                    // Slot i sits at x = -500 + 200·i, which spreads PreItems1..4 at -300, -100,
                    // 100 and 300; each slot has the same Bottom, Item, Lock and Active children.
                    var slot = UI(pre, "PreItems" + i, -500 + 200 * i, 0);
                    var bottom = UI(slot, "Bottom", 0, -70);
                    Label(bottom, "Text", "");
                    UI(bottom, "Image");
                    UI(slot, "Item");
                    UI(slot, "Lock");
                    UI(slot, "Active");
                }
                // The manager is added after every child exists, and GetMore and m_GetMorePreItem
                // get the prefab objects passed in by the caller.
                var pm = root.AddComponent<PopupManager>();
                pm.GetMore = getMore;
                pm.m_GetMorePreItem = getMorePreItem;
                // type_Hard is the only sprite this popup is given directly, taken from the asset
                // table under "type_hard".
                pm.type_Hard = Assets.Sprite("type_hard");
            });
        }

        /// <summary>SpecialOffer (SpecialOfferManager): Scaler/Scaler/{Button_Close, BUY, Hero (Spine:
        /// enters with "huodong_RC", loops "huodong_XH", leaves with "huodong_TC"), Text (time left)}.</summary>
        public static GameObject SpecialOffer()
        {
            return Prefab("SpecialOffer", root =>
            {
                var body = Body(root);
                Button(body, "Button_Close", "X", 450, 700);
                Button(body, "BUY", "BUY", 0, -600);
                // Hero is a Spine node 200 above centre that starts on "huodong_RC"; its skeleton
                // lists "huodong_RC", "huodong_XH" and "huodong_TC" with lengths 1, 2 and 0.6.
                Skel(Node(body, "Hero", 0, 200), Assets.Skeleton("SpecialOfferHero", null,
                    Assets.Anim("huodong_RC", 1f), Assets.Anim("huodong_XH", 2f), Assets.Anim("huodong_TC", 0.6f)),
                    "huodong_RC", false);
                Label(body, "Text", "", 0, -400);
                root.AddComponent<SpecialOfferManager>();
            });
        }

        /// <summary>One wheel slice (TableManager): an Image with Image_Reward, Text_Reward, RareTag.</summary>
        public static GameObject TableSlice()
        {
            return Prefab("Table_Reward", root =>
            {
                // The slice root gets its own Image before its children are added, so the slice
                // itself is drawn under the reward icon, label and rare tag, which are stacked at
                // y 300, 220 and 380.
                root.AddComponent<Image>();
                UI(root, "Image_Reward", 0, 300);
                Label(root, "Text_Reward", "", 0, 220);
                UI(root, "RareTag", 0, 380);
                root.AddComponent<TableManager>();
            });
        }

        /// <summary>PopupReward (tag "TurnTableReward", found by the double-reward video callback):
        /// Scaler/Scaler/{Button_Close, Background_Level/{Open/{Image,Text_Count},
        /// Open_Ads/{Image,Text_Count}, Text_Claimed, Rewards (Image)/{Image, Text}}}.</summary>
        public static GameObject PopupReward(GameObject videoNotReady)
        {
            return Prefab("PopupReward", root =>
            {
                // The tag lets the double-reward video callback find this popup by tag instead of
                // by a stored reference.
                root.tag = "TurnTableReward";
                var body = Body(root);
                Button(body, "Button_Close", "X", 450, 500);
                var bg = UI(body, "Background_Level");
                // Open and Open_Ads are buttons mirrored at x -250 and 250, and each carries an
                // Image and a Text_Count child with the same names.
                var open = Button(bg, "Open", "Open", -250, -300);
                UI(open, "Image");
                Label(open, "Text_Count", "");
                var openAds = Button(bg, "Open_Ads", "Open x2 (video)", 250, -300);
                UI(openAds, "Image");
                Label(openAds, "Text_Count", "");
                // Text_Claimed sits between the two buttons at the same height, y -300.
                Label(bg, "Text_Claimed", "Claimed!", 0, -300);
                var rewards = UI(bg, "Rewards", 0, 100);
                UI(rewards, "Image");
                Label(rewards, "Text", "");
                // The popup's VideoNotReady field holds the shared prefab passed in.
                root.AddComponent<PopupReward>().VideoNotReady = videoNotReady;
            });
        }

        /// <summary>TurnTable (TurnTableManager): Scaler/Scaler/{Button_Close, RewardTable/{Tables,
        /// Button/{Image_Gold/Text_Gold, Text_Free}}, Candle1, Candle2, WoodBoard/Text_Explain}; the
        /// slice, candle light, reward popup and shop prefabs; 11 reward sprites (10: rare gold).</summary>
        public static GameObject TurnTable(GameObject shop, GameObject videoNotReady)
        {
            // The slice, candle light and reward popup are built before the TurnTable root, so the
            // finished objects can be assigned to the manager's fields inside the callback.
            var slice = TableSlice();
            // The candle light is made with WorldPrefab and carries a SpriteRenderer instead of UI
            // parts.
            var light = WorldPrefab("CandleLight", go => go.AddComponent<SpriteRenderer>());
            var reward = PopupReward(videoNotReady);
            return Prefab("TurnTable", root =>
            {
                var body = Body(root);
                Button(body, "Button_Close", "X", 450, 800);
                var table = UI(body, "RewardTable");
                Rect(table, "Tables");
                // The spin button holds both the gold price (Image_Gold/Text_Gold) and the Free
                // label, each placed 60 below its centre.
                var spin = Button(table, "Button", "Spin");
                Label(UI(spin, "Image_Gold", 0, -60), "Text_Gold", "");
                Label(spin, "Text_Free", "Free", 0, -60);
                Rect(body, "Candle1", -400, 0);
                Rect(body, "Candle2", 400, 0);
                Label(UI(body, "WoodBoard", 0, -700), "Text_Explain", "Spin the wheel to win a prize!");
                var tt = root.AddComponent<TurnTableManager>();
                // Indices 0 to 9 are named from M_RewardType. For example, i = 3 gives "reward_"
                // plus the name of enum value 3, or "reward_3" if the enum has no member for 3.
                // Index 10 is the rare gold sprite.
                var rewards = new Sprite[11];
                for (int i = 0; i < 10; i++) rewards[i] = Assets.Sprite("reward_" + (M_RewardType)i);
                rewards[10] = Assets.Sprite("reward_Gold_rare");
                tt.m_RewardSprites = rewards;
                // These fields take transforms, so the manager gets each prefab's Transform and
                // not its GameObject.
                tt.m_Shop = shop.transform;
                tt.m_PopupReward = reward.transform;
                tt.m_CandleLight = light.transform;
                tt.m_Table_Reward = slice.transform;
            });
        }

        /// <summary>PackPopup (PopupPackInMap, tag "PackBoxPopup", found by the video callback):
        /// Scaler/Scaler/{Button_Close, Background_Level/{Treasure1..3 (Image)/Image, Open,
        /// Text_Claimed}}.</summary>
        public static GameObject PackPopup(GameObject videoNotReady)
        {
            return Prefab("PackPopup", root =>
            {
                // As with PopupReward, the tag is how the video callback finds this popup.
                root.tag = "PackBoxPopup";
                var body = Body(root);
                Button(body, "Button_Close", "X", 450, 500);
                var bg = UI(body, "Background_Level");
                // Treasure i sits at x = -450 + 300·i, which puts the three chests at -150, 150
                // and 450, all 100 above centre and each with an inner Image.
                for (int i = 1; i <= 3; i++) UI(UI(bg, "Treasure" + i, -450 + 300 * i, 100), "Image");
                Button(bg, "Open", "Open (video)", 0, -300);
                // Text_Claimed takes the same spot as the Open button, (0, -300).
                Label(bg, "Text_Claimed", "Claimed!", 0, -300);
                var pp = root.AddComponent<PopupPackInMap>();
                // The booster and tool icon arrays come from Assets.Named with a prefix and a list
                // of names, kept in the order listed here.
                pp.m_preItems = Assets.Named("preitem_", "Bats", "Striped", "FullfillSkill", "LuckyStar");
                pp.m_tools = Assets.Named("tool_", "Hammer", "ExchangeItems", "FlyBroom", "ResetAllItems", "MagicCap");
                pp.VideoNotReady = videoNotReady;
            });
        }

        /// <summary>Friends_InUnlockMap: one helper slot (Image_Full, Button_Confirm,
        /// Helper_Name/Text_Name, GoldBar/Text; head and player images).</summary>
        public static GameObject FriendSlot(GameObject shop)
        {
            return Prefab("Friends_InUnlockMap", root =>
            {
                // Image_Full, Image_Head and Image_Player are kept in locals so their Image
                // components can be handed to the script below.
                var full = UI(root, "Image_Full");
                Button(root, "Button_Confirm", "Confirm", 0, -150);
                Label(Rect(root, "Helper_Name", 0, -100), "Text_Name", "");
                Label(UI(root, "GoldBar", 0, -100), "Text", "");
                var head = UI(root, "Image_Head");
                var player = UI(root, "Image_Player");
                var f = root.AddComponent<Friends_InUnlockMap>();
                // GetComponent returns null when a node has no Image, so these three fields depend
                // on UI giving its nodes one.
                f.m_Image_Full = full.GetComponent<Image>();
                f.m_Image_Head = head.GetComponent<Image>();
                f.m_Image_Player = player.GetComponent<Image>();
                // The shop reaches the slot as a GameObject and is stored in m_ShopCanvas.
                f.m_ShopCanvas = shop;
            });
        }

        /// <summary>UnlockMap (UnlockMapManager): Scaler/Scaler/{Button_Close,
        /// Background_Level/{AskFriends, FriendNeeds}}.</summary>
        public static GameObject UnlockMap(GameObject shop)
        {
            // A new friend slot is built on each UnlockMap call, with the same shop as the popup,
            // and is handed to the manager's Friends_InUnlockMap field.
            var slot = FriendSlot(shop);
            return Prefab("UnlockMap", root =>
            {
                var body = Body(root);
                Button(body, "Button_Close", "X", 450, 500);
                var bg = UI(body, "Background_Level");
                Button(bg, "AskFriends", "Ask friends", 0, -350);
                // FriendNeeds is an empty rect with no children here.
                Rect(bg, "FriendNeeds");
                var um = root.AddComponent<UnlockMapManager>();
                um.Shop = shop;
                um.Friends_InUnlockMap = slot;
            });
        }

        /// <summary>GuideInMap (GuideInMapManager): Canvas_Active/Scaler_NO/{Image_Active/{Image_Right,
        /// Image_Left, Image_Up, Image_Down}, Image_Button, HeroUI/{Hero (Spine "ren_RC/XH/TC"),
        /// GuideText/{GuideBg/GuideArrow, Text}}}, and the finger (child Finger, Spine "SZ_HD_*").</summary>
        public static GameObject GuideInMap()
        {
            return Prefab("GuideInMap", root =>
            {
                var active = Rect(root, "Canvas_Active");
                // Canvas_Active gets a Canvas component of its own, so the guide window's nodes
                // sit under that canvas inside the root.
                active.AddComponent<Canvas>();
                var scaler = Rect(active, "Scaler_NO");
                var window = UI(scaler, "Image_Active");
                UI(window, "Image_Right");
                UI(window, "Image_Left");
                UI(window, "Image_Up");
                UI(window, "Image_Down");
                UI(scaler, "Image_Button");
                var heroUI = Rect(scaler, "HeroUI");
                // Hero starts on "ren_RC", and "ren_XH" and "ren_TC" are also on its skeleton.
                Skel(Node(heroUI, "Hero"), Assets.Skeleton("GuideHero", null,
                    Assets.Anim("ren_RC", 0.8f), Assets.Anim("ren_XH", 2f), Assets.Anim("ren_TC", 0.6f)),
                    "ren_RC", false);
                var text = Rect(heroUI, "GuideText");
                UI(UI(text, "GuideBg"), "GuideArrow");
                Label(text, "Text", "");
                // The skeleton lives on the child Finger, while FingerRoot is the node the manager
                // is given.
                var finger = Node(root, "FingerRoot");
                Skel(Node(finger, "Finger"), Assets.Skeleton("GuideFinger", null,
                    Assets.Anim("SZ_HD_RC", 0.5f), Assets.Anim("SZ_HD_XH", 1f), Assets.Anim("SZ_HD_TC", 0.5f)),
                    "SZ_HD_RC", false);
                // m_Finger gets FingerRoot, the parent node built above, and not its Finger child.
                root.AddComponent<GuideInMapManager>().m_Finger = finger;
            });
        }
    }
}
