// Prefabs used by more than one scene: the LoadingCanvas overlay, the hearts popup (GetMore), the
// shop with its NoAds confirm, VideoNotReady, the toast, and the in-level tool popup (GetMoreTool).
// Each Build() returns a new prefab asset; child names are the ones the popup scripts look up.
using UnityEngine;
using UnityEngine.UI;
using static Host.Prefabs.Kit;

namespace Host.Prefabs
{
    /// <summary>LoadingCanvas: LoadingManager; Scaler/Loading (Spine: skins per college skill, enter
    /// "ruchang"/"ruchang2" with the "wenzi_ruchang" text event, exit "tuichang"/"tuichang2", loop
    /// "xunhuan"/"xunhuan2"), Scaler/Text_Loading, Scaler/Text_Guide.</summary>
    public static class LoadingCanvasPrefab
    {
        public static readonly string[] Skins = { "jia", "yuanjian", "bianfu", "shu", "bing", "shitou", "gunzi", "hezi", "shengzi", "dan", "bianfu2" };

        public static GameObject Build()
        {
            return Prefab("LoadingCanvas", root =>
            {
                var scaler = Rect(root, "Scaler");
                var loading = Node(scaler, "Loading");
                Skel(loading, Assets.Skeleton("Loading", Skins,
                    Assets.Anim("ruchang", 1f, "wenzi_ruchang", 0.6f),
                    Assets.Anim("ruchang2", 1f, "wenzi_ruchang", 0.6f),
                    Assets.Anim("tuichang", 0.8f),
                    Assets.Anim("tuichang2", 0.8f),
                    Assets.Anim("xunhuan", 1f),
                    Assets.Anim("xunhuan2", 1f)));
                Label(scaler, "Text_Loading", "Loading", 0, -600);
                Label(scaler, "Text_Guide", "", 0, -750);
                root.AddComponent<LoadingManager>();
            });
        }
    }

    /// <summary>GameToast: a short message in Scaler/Text.</summary>
    public static class GameToastPrefab
    {
        public static GameObject Build()
        {
            return Prefab("Toast", root =>
            {
                var scaler = UI(root, "Scaler");
                var text = Label(scaler, "Text", "");
                Set(root.AddComponent<GameToast>(), "m_text", text);
            });
        }
    }

    /// <summary>VideoNotReady: Scaler/Scaler/Background_Level with its message and the Exit button.</summary>
    public static class VideoNotReadyPrefab
    {
        public static GameObject Build()
        {
            return Prefab("VideoNotReady", root =>
            {
                var body = Body(root);
                var bg = UI(body, "Background_Level");
                Label(bg, "Text", "Video is not ready, please try again later.");
                Button(bg, "Exit", "OK", 0, -300);
                root.AddComponent<VideoNotReady>();
            });
        }
    }

    /// <summary>RemoveAds: the NoAds confirm, Scaler/Scaler/Button_Close and Background_Level/Buy.</summary>
    public static class RemoveAdsPrefab
    {
        public static GameObject Build()
        {
            return Prefab("RemoveAds", root =>
            {
                var body = Body(root);
                Button(body, "Button_Close", "X", 450, 600);
                var bg = UI(body, "Background_Level");
                Label(bg, "Text", "Remove all ads?");
                Button(bg, "Buy", "Buy", 0, -300);
                root.AddComponent<RemoveAds>();
            });
        }
    }

    /// <summary>Shop ("Shop(Clone)" once instantiated): ShopManager with BuyButtons indexed by
    /// M_PurchaseID (0-4 gold packs on Panel_Gold, 6-10 item packs on Panel_Pack; 5, the special
    /// offer, is sold by its own popup), the Ads (gold for a video) and NoAds buttons, the two tabs
    /// and the video cooldown.</summary>
    public static class ShopPrefab
    {
        public static GameObject Build()
        {
            var videoNotReady = VideoNotReadyPrefab.Build();
            var removeAds = RemoveAdsPrefab.Build();
            return Prefab("Shop", root =>
            {
                var body = Body(root);
                Button(body, "Button_Close", "X", 450, 800);
                var bg = UI(body, "Background_Level");
                Button(bg, "Ads", "Free gold", -300, -750);
                Button(bg, "NoAds", "No Ads", 300, -750);
                var cd = Rect(bg, "CD_Ads", -300, -750);
                var cdTimer = Label(cd, "Text_Time", "");
                Rect(bg, "Tag_Positive");
                Rect(bg, "Tag_Negertive");
                Button(bg, "Tag_Gold", "Gold", 65, -649);
                Button(bg, "Tag_Pack", "Packs", -430, -625);
                var gold = Rect(body, "Panel_Gold");
                var pack = Rect(body, "Panel_Pack");
                var buttons = new GameObject[11];
                string[] goldNames = { "Gold_100", "Gold_550", "Gold_1200", "Gold_2560", "Gold_6800" };
                for (int i = 0; i < 5; i++)
                    buttons[i] = Button(gold, goldNames[i], goldNames[i].Replace("Gold_", "") + " gold", 0, 450 - 220 * i);
                for (int i = 0; i < 5; i++)
                    buttons[6 + i] = Button(pack, "Pack_" + (i + 1), "Pack " + (i + 1), 0, 450 - 220 * i);
                var shop = root.AddComponent<ShopManager>();
                shop.BuyButtons = buttons;
                shop.VideoNotReady = videoNotReady;
                shop.RemoveAds = removeAds;
                Set(shop, "CD_Ads", cd);
                Set(shop, "CDTimer", cdTimer);
            });
        }
    }

    /// <summary>GetMore (hearts): GetMoreManager; Scaler/Curtain, Scaler/Scaler/Button_Close,
    /// Background_Level/RefillLives (GoldBar/Text_Count holds the price), AdsButton, the video
    /// cooldown (CD_Ads with its timer) and the message line.</summary>
    public static class GetMorePrefab
    {
        public static GameObject Build(GameObject shop, GameObject videoNotReady)
        {
            return Prefab("GetMore", root =>
            {
                var outer = Rect(root, "Scaler");
                UI(outer, "Curtain");
                var body = Rect(outer, "Scaler");
                Button(body, "Button_Close", "X", 450, 500);
                var bg = UI(body, "Background_Level");
                var msg = Label(bg, "Text_MSG", "Get more lives", 0, 300);
                var refill = Button(bg, "RefillLives", "Refill", -250, -250);
                var price = Label(UI(refill, "GoldBar"), "Text_Count", "");
                Button(bg, "AdsButton", "Watch video", 250, -250);
                var cd = Rect(bg, "CD_Ads", 250, -250);
                var cdTimer = Label(cd, "Text_Time", "");
                var more = root.AddComponent<GetMoreManager>();
                more.Shop = shop;
                more.VideoNotReady = videoNotReady;
                Set(more, "CD_Ads", cd);
                Set(more, "CDTimer", cdTimer);
                Set(more, "MSG", msg);
                Set(more, "Text_Golds", price);
            });
        }

        public static GameObject Build()
        {
            return Build(ShopPrefab.Build(), VideoNotReadyPrefab.Build());
        }
    }

    /// <summary>The buy-a-booster/tool shape shared by GetMorePreItem and GetMoreTool:
    /// Scaler/Scaler/Button_Close, Background_Level/{Item/{Image,Text}, Line/Text,
    /// Buy/{Text/Image, GoldBar/Text_Count}, Buy_Sale/{Text/Image, GoldBar/Text_Count}}.</summary>
    static class ItemParkShape
    {
        public static void Fill(GameObject root)
        {
            var body = Body(root);
            Button(body, "Button_Close", "X", 450, 500);
            var bg = UI(body, "Background_Level");
            var item = Rect(bg, "Item", 0, 250);
            UI(item, "Image");
            Label(item, "Text", "");
            Label(Rect(bg, "Line", 0, 50), "Text", "");
            var buy = Button(bg, "Buy", "x3", -250, -250);
            UI(buy.transform.Find("Text").gameObject, "Image");
            Label(UI(buy, "GoldBar"), "Text_Count", "");
            var sale = Button(bg, "Buy_Sale", "x10", 250, -250);
            UI(sale.transform.Find("Text").gameObject, "Image");
            Label(UI(sale, "GoldBar"), "Text_Count", "");
        }
    }

    /// <summary>GetMorePreItem: buy pre-level boosters (m_items: the four booster icons).</summary>
    public static class GetMorePreItemPrefab
    {
        public static GameObject Build(GameObject shop)
        {
            return Prefab("GetMorePreItem", root =>
            {
                ItemParkShape.Fill(root);
                var p = root.AddComponent<GetMorePreItem>();
                p.Shop = shop;
                p.m_items = Assets.Named("preitem_", "Bats", "Striped", "FullfillSkill", "LuckyStar");
            });
        }
    }

    /// <summary>GetMoreTool: buy in-level tools (m_items: the five tool icons).</summary>
    public static class GetMoreToolPrefab
    {
        public static GameObject Build(GameObject shop)
        {
            return Prefab("GetMoreTool", root =>
            {
                ItemParkShape.Fill(root);
                var p = root.AddComponent<GetMoreTool>();
                p.Shop = shop;
                p.m_items = Assets.Named("tool_", "Hammer", "FlyBroom", "MagicCap", "ExchangeItems", "ResetAllItems");
            });
        }

        public static GameObject Build()
        {
            return Build(ShopPrefab.Build());
        }
    }
}
