// Level-side board prefabs: floors, pieces, special pieces, blocks, effects and the Effects/<PoolType>
// pool prefabs, built as the Unity prefabs would be (components, Inspector fields, child names,
// colliders on what the player taps, clips and skeleton placeholders with the names the code plays).
using System.Collections.Generic;
using UnityEngine;
using static Host.Assets;
using static Host.Prefabs.Kit;
using static Host.Prefabs.LevelKit;

namespace Host.Prefabs
{
    public static class LevelPrefabs
    {
        static readonly string[] ColourNames = { "Null", "B", "G", "O", "R", "V", "Y", "Bless" };
        static readonly string[] SpineColours = { "B", "G", "O", "R", "V", "Y", "Y2" };

        /// <summary>Every animation the board effects (MultyExPlosionEffect users) are asked to play,
        /// with the events their scripts wait for ("launch", "tihuan", "JX", "KX").</summary>
        public static SkelAnim[] EffectAnims()
        {
            return new[]
            {
                A("5_baozha", 0.8f), A("5_xunhuan", 1f), A("5_baozha_xunhuan", 0.6f), A("5_putong_xunhuan", 0.6f),
                A("5_shandian", 0.6f).Ev("launch", 0.3f), A("jiesuan_shandian", 0.6f).Ev("launch", 0.3f),
                A("L_baozha", 0.7f), A("L_xunhuan", 1f), A("L_ruchang", 0.4f),
                A("lie_baozha", 0.7f), A("lie_xunhuan", 1f), A("lie_ruchang", 0.4f),
                A("zhufu_ruchang", 0.8f).Ev("tihuan", 0.4f), A("jiaobiao_guangxiao", 0.5f),
                A("BOSS_JX", 0.6f).Ev("JX", 0.3f), A("BOSS_KX", 0.6f).Ev("KX", 0.3f),
                A("JN_DJ", 0.5f), A("JN_JC", 0.8f).Ev("tihuan", 0.5f), A("JN_TH", 0.8f).Ev("tihuan", 0.4f),
                A("JN_YS", 0.8f).Ev("tihuan", 0.4f), A("JDT_PP", 0.5f), A("YZ_RC", 0.5f),
                A("huadong_huabudong", 0.4f), A("BF", 0.5f), A("MB", 0.5f),
            };
        }

        /// <summary>Enter, loop and leave of each of the three sizes ("", "_zhong", "_xiao") of a block.</summary>
        static SkelAnim[] SizedAnims(string prefix)
        {
            var l = new List<SkelAnim>();
            foreach (var s in new[] { "", "_zhong", "_xiao" })
            {
                l.Add(A(prefix + "_ruchang" + s, 0.5f));
                l.Add(A(prefix + "_xunhuan" + s, 1f));
                l.Add(A(prefix + "_tuichang" + s, 0.5f));
            }
            return l.ToArray();
        }

        static SkelAnim[] DeadAnims()
        {
            var l = new List<SkelAnim>();
            foreach (var c in new[] { "lan", "lv", "cheng", "hong", "zi", "huang" })
            {
                l.Add(A("siwang_" + c, 0.6f));
                l.Add(A("siwang_" + c + "2", 0.6f));
            }
            l.Add(A("siwang_bing1", 0.6f));
            l.Add(A("siwang_bing2", 0.6f));
            return l.ToArray();
        }

        // ---------------------------------------------------------------- floors
        public static GameObject Floor(int n)
        {
            var root = Prefab("Floor" + n);
            root.AddComponent<RectTransform>();
            SpriteR(root, "floor" + n);
            root.AddComponent<SquareManager>();
            return root;
        }

        // ---------------------------------------------------------------- pieces
        static GameObject Piece(string name, M_ItemType type, M_ItemColor colour, out GameObject item)
        {
            var root = Prefab(name);
            var im = root.AddComponent<ItemManager>();
            im.ItemType = type;
            im.m_Color = colour;
            im.m_sprites = Sprites("item_", 7);
            im.m_ScorechedSprite = Sprite("item_scorched");
            item = Node(root, "Item");
            Clips(item, TileClips());
            return root;
        }

        /// <summary>A colour piece (colour 1..7 = B G O R V Y Bless): sprite, clips, tap relay, collider.</summary>
        public static GameObject ColourTile(int colour)
        {
            return SpritePiece("Item_" + ColourNames[colour], M_ItemType.Normal, (M_ItemColor)colour, "item_" + ColourNames[colour]);
        }

        /// <summary>A piece drawn by a sprite on its "Item", with the tap relay and collider.</summary>
        static GameObject SpritePiece(string name, M_ItemType type, M_ItemColor colour, string sprite)
        {
            GameObject item;
            var root = Piece(name, type, colour, out item);
            root.GetComponent<ItemManager>().m_spriteRenderer = SpriteR(item, sprite);
            item.AddComponent<AnimationPlay>();
            Box(item, 160, 160);
            return root;
        }

        /// <summary>m_MultyItems[1]: the five-match piece (Spine on its "Item", MultyExPlosionEffect_5 relay).</summary>
        public static GameObject FivePiece()
        {
            GameObject item;
            var root = Piece("FiveMarch", M_ItemType.FiveMarch, M_ItemColor.Color_Null, out item);
            Skel(item, "FiveMarch", "5_xunhuan", true, A("5_xunhuan", 1f), A("5_baozha", 0.8f), A("5_baozha_xunhuan", 0.6f), A("5_putong_xunhuan", 0.6f));
            item.AddComponent<MultyExPlosionEffect_5>();
            Box(item, 160, 160);
            return root;
        }

        /// <summary>m_MultyItems[2]: the bat (square-match) piece.</summary>
        public static GameObject BatPiece()
        {
            GameObject item;
            var root = Piece("SquareMarch", M_ItemType.SquareMarch, M_ItemColor.Color_B, out item);
            var anims = new List<SkelAnim>();
            foreach (var c in SpineColours)
            {
                anims.Add(A("bianfu_qilai_" + c, 0.5f));
                anims.Add(A("bianfu_feixing_" + c, 0.6f));
            }
            Skel(item, "Bat", null, false, anims.ToArray());
            item.AddComponent<Item_SquareMarchManager>();
            Box(item, 160, 160);
            return root;
        }

        /// <summary>m_MultyItems[3]: the cross piece (sprite piece of the match colour).</summary>
        public static GameObject CrossPiece()
        {
            return SpritePiece("CrossMarch", M_ItemType.CrossMarch, M_ItemColor.Color_B, "item_B");
        }

        /// <summary>m_SpecialItems[0]: the collectable (pumpkin, box, potion) played by setSpecialAnim.</summary>
        public static GameObject SpecialPiece()
        {
            GameObject item;
            var root = Piece("Special", M_ItemType.Specail, M_ItemColor.Color_specail, out item);
            Skel(item, "Special", null, false,
                A("hezi_2_XH", 1f), A("nangua_xunhuan", 1f), A("pingzi_xunhuan_lan", 1f), A("pingzi_XH_lv", 1f),
                A("pingzi_xunhuan_cheng", 1f), A("pingzi_xunhuan_hong", 1f), A("pingzi_xunhuan_lv2", 1f), A("pingzi_xunhuan_huang", 1f));
            item.AddComponent<AnimationPlay>();
            Box(item, 160, 160);
            return root;
        }

        /// <summary>m_SpecialItems[1]: the dragon egg (Item/Dragon, Item/DragonNest, Item/DragonEgg).</summary>
        public static GameObject DragonPiece()
        {
            GameObject item;
            var root = Piece("Dragon", M_ItemType.Dragon, M_ItemColor.Color_Dragon1, out item);
            item.AddComponent<AnimationPlay>();
            Box(item, 160, 160);
            var dragon = Node(item, "Dragon");
            Skel(dragon, "Dragon", "LD_XH", true, A("LD_XH", 1f), A("LD_fei", 0.8f), A("baoza_2", 0.6f));
            var dm = dragon.AddComponent<DragonManager>();
            var eggFx = Prefab("DragonEggBreak");
            Skel(eggFx, "DragonEggBreak", "dan_posui", false, A("dan_posui", 0.5f));
            eggFx.AddComponent<DragonEggEffect>();
            dm.DragonEggBreakEffect = eggFx;
            SpriteR(Node(item, "DragonNest"), "dragon_nest");
            SpriteR(Node(item, "DragonEgg"), "dragon_egg");
            return root;
        }

        // ---------------------------------------------------------------- blocks
        static GameObject StoneLike(string name, M_ItemType type, string startAnim, bool loop, params SkelAnim[] anims)
        {
            var root = Prefab(name);
            var im = root.AddComponent<ItemManager>();
            im.ItemType = type;
            im.m_Color = M_ItemColor.Color_Null;
            var sm = root.AddComponent<StoneManager>();
            sm.m_itemManager = im;
            sm.m_sprites = Sprites("stone_", 3);
            Box(root, 160, 160);
            var item = Node(root, "Item");
            Skel(item, name, startAnim, loop, anims);
            Clips(item, TileClips());
            SpriteR(Node(root, "Image"), "stone_2");
            return root;
        }

        /// <summary>m_Blocks[0]: stone (three sizes).</summary>
        public static GameObject Stone()
        {
            return StoneLike("Stone", M_ItemType.Stone, null, false, SizedAnims("shitou"));
        }

        /// <summary>m_Blocks[1]: the rope lock laid on a floor ("Lock(Clone)").</summary>
        public static GameObject Lock()
        {
            var root = Prefab("Lock");
            var item = Node(root, "Item");
            Skel(item, "Lock", null, false, SizedAnims("shengzi"));
            SpriteR(Node(root, "Image"), "lock");
            root.AddComponent<LockManager>();
            return root;
        }

        /// <summary>m_Blocks[2]: book.</summary>
        public static GameObject Book()
        {
            var book = StoneLike("Book", M_ItemType.Book, null, false,
                A("shu_1_XH", 1f), A("shu_2_XH", 1f), A("shu_3_XH", 1f), A("shu_3_TC", 0.5f), A("shu_2_TC", 0.5f), A("shu_1_TC", 0.5f));
            // A cleared book flies to the Book goal.
            book.GetComponent<ItemManager>().m_Color = (M_ItemColor)Collections.Book;
            return book;
        }

        /// <summary>m_Blocks[3]: Santa gift; its opening (played once at the start of the turn after the third hit) raises "CX_yuanjian".</summary>
        public static GameObject SantaGift()
        {
            return StoneLike("SantaGift", M_ItemType.SantaGift, "hezi_3_XH", true,
                A("hezi_3_XH", 1f), A("hezi_3_TC", 0.5f), A("hezi_2_XH", 1f), A("hezi_2_TC", 0.5f),
                A("hezi_1_XH", 1f), A("hezi_1_TC", 0.5f).Ev("CX_yuanjian", 0.25f), A("hezi_1_JH_XH", 1f));
        }

        /// <summary>m_Blocks[4]: bomb box with Power/Text; count-down raises "shuzi", the blast "UI".</summary>
        public static GameObject BombBox()
        {
            var root = StoneLike("BombBox", M_ItemType.BombBox, "xiangzi_1_XH", true,
                A("xiangzi_1_XH", 1f), A("xiangzi_2_XH", 1f), A("xiangzi_1_TZ", 0.5f).Ev("shuzi", 0.25f),
                A("xiangzi_BZ_RC", 0.5f), A("xiangzi_BZ_XH", 1f).Ev("UI", 0.5f), A("xiangzi_TC", 0.5f), A("xiangzi_BZ_TC", 0.5f));
            var power = Node(root, "Power");
            Mesh(power, "Text", "5");
            return root;
        }

        /// <summary>m_Blocks[5]: magic bottle (fills in three stages; the last one bursts).</summary>
        public static GameObject MagicBottle()
        {
            GameObject item;
            var root = Piece("MagicBottle", M_ItemType.Specail, M_ItemColor.Color_G, out item);
            Skel(item, "MagicBottle", "pingzi_XH_lv", true,
                A("pingzi_XH_lv", 1f), A("pingzi_XH_lv_TZ", 0.5f), A("pingzi_XH_lv2", 1f), A("pingzi_XH_lv2_TZ", 0.5f),
                A("pingzi_XH_lv3", 1f), A("pingzi_XH_lv3_TZ", 0.6f).Ev("baozha", 0.3f));
            item.AddComponent<AnimationPlay>();
            Box(item, 160, 160);
            return root;
        }

        // ---------------------------------------------------------------- effects
        /// <summary>A board effect (MultyExPlosionEffect) on a skeleton with every EffectAnims animation:
        /// the overlay laid on a piece, the lightnings and the pooled MultyExplosionEffect.</summary>
        public static GameObject Effect(string name)
        {
            var root = Prefab(name);
            Skel(root, name, null, false, EffectAnims());
            root.AddComponent<MultyExPlosionEffect>();
            return root;
        }

        public static GameObject ItemDeadEffect()
        {
            var root = Prefab("ItemDeadEffect");
            Skel(root, "ItemDeadEffect", null, false, DeadAnims());
            root.AddComponent<ItemDead>();
            return root;
        }

        public static GameObject IceBreak()
        {
            var root = Prefab("IceBreak");
            Skel(root, "IceBreak", null, false, A("siwang_bing1", 0.6f), A("siwang_bing2", 0.6f));
            return root;
        }

        public static GameObject ScoreShow()
        {
            var root = Prefab("Score_Show");
            root.AddComponent<ScoreShowManager>();
            Mesh(root, "Score", "0");
            return root;
        }

        public static GameObject ClickedSquare()
        {
            var root = Prefab("ClickedSquare");
            SpriteR(root, "clicked_square");
            // The selection square pulses on its own clip (MoveEffectManager.PunchEffect loops it).
            var anim = Clips(root, new KeyValuePair<string, float>("ClickedSquare", 0.6f));
            anim.clip = anim.GetClip("ClickedSquare");
            return root;
        }

        public static GameObject Corner()
        {
            var root = Prefab("Corner");
            SpriteR(root, "corner");
            root.AddComponent<CornerManager>();
            Mesh(root, "CornerText", "1");
            return root;
        }

        public static GameObject Flag()
        {
            var root = Prefab("Flag");
            SpriteR(root, "flag");
            return root;
        }

        /// <summary>The Effects/&lt;PoolType&gt; prefabs PoolMaster loads.</summary>
        public static void RegisterPoolEffects()
        {
            EngineHost.RegisterAsset("Effects/ItemDeadEffect", ItemDeadEffect().transform);
            EngineHost.RegisterAsset("Effects/MultyExplosionEffect", Effect("MultyExplosionEffect").transform);
            EngineHost.RegisterAsset("Effects/Score_Show", ScoreShow().transform);
            EngineHost.RegisterAsset("Effects/IceBreak", IceBreak().transform);
        }
    }
}
