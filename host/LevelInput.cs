// A player's finger on the board: board cells (column, row 0..8, row 0 at the bottom) turned into
// screen points, then pressed, dragged and released through the engine's mouse state, picking and
// OnMouseDown/OnMouseUp, as a touch reaches AnimationPlay and M_GamePlay.GetInput in Unity.
using UnityEngine;

namespace Host
{
    public static class LevelInput
    {
        /// <summary>The screen point of a cell: M_GamePlay places a piece at local ((x-4)*160, (y-4)*160)
        /// under the board root, which sits at the world origin.</summary>
        public static Vector3 CellToScreen(float x, float y)
        {
            float unit = M_GamePlay.Instance != null ? M_GamePlay.Instance.UnitScale : 160f;
            var world = new Vector3((x - 4) * unit, (y - 4) * unit, 0);
            if (M_GamePlay.Instance != null) world = M_GamePlay.Instance.transform.TransformPoint(world);
            var s = Camera.main.WorldToScreenPoint(world);
            return new Vector3(s.x, s.y, 0);
        }

        /// <summary>Press on the first cell and drag to the second, then release.</summary>
        public static void Swap(int x1, int y1, int x2, int y2)
        {
            var from = CellToScreen(x1, y1);
            var to = CellToScreen(x2, y2);
            var down = Press(from);
            // The finger moves over a few frames, as a drag does.
            const int steps = 6;
            var last = from;
            for (int i = 1; i <= steps; i++)
            {
                var p = Vector3.Lerp(from, to, i / (float)steps);
                EngineHost.SetAxis("Mouse X", (p.x - last.x) / 20f);
                EngineHost.SetAxis("Mouse Y", (p.y - last.y) / 20f);
                EngineHost.MousePosition = p;
                last = p;
                EngineHost.Frame();
            }
            EngineHost.SetAxis("Mouse X", 0);
            EngineHost.SetAxis("Mouse Y", 0);
            Release(down);
        }

        /// <summary>Press and release on one cell.</summary>
        public static void Tap(int x, int y)
        {
            var down = Press(CellToScreen(x, y));
            Release(down);
        }

        static GameObject Press(Vector3 screen)
        {
            EngineHost.MousePosition = screen;
            EngineHost.MouseButton = true;
            var go = EngineHost.Pick(screen);
            if (go != null) EngineHost.MouseDown(go);
            EngineHost.Frame();
            return go;
        }

        static void Release(GameObject down)
        {
            EngineHost.MouseButton = false;
            // Unity sends OnMouseUp to the collider that got the press, wherever the finger is.
            if (down != null) EngineHost.MouseUp(down);
            EngineHost.Frame();
        }

        /// <summary>What a player sees on the board, top row first: the colour letter of each piece
        /// (B G O R V Y, W bless) followed by its kind (' ' plain, '!' plain and hinted, '-' row
        /// stripe, '|' column stripe, '+' cross, '#' bat, '*' five), or St stone, Bk book, Gf gift,
        /// Bx bomb box, M0..M3 magic bottle (how full), Bp..Yp a gift's potion, Sp other special
        /// (pumpkin), D1..D3 dragon egg stage, Sc scorched piece; ".." an empty cell, "  " no cell.
        /// When the level has floor obstacles, a second grid shows the floor under each cell: i1..i4
        /// ice layers, l1..l3 rope lock layers, s1..s3 stone layers, k1..k3 book layers, gf gift, gr
        /// magic grass, sc scorched earth, bs boss, -- a cell without pieces, .. plain floor.</summary>
        public static string Board()
        {
            var gp = M_GamePlay.Instance;
            if (gp == null || gp.FloorPool[0, 0] == null) return null;
            var sb = new System.Text.StringBuilder();
            for (int y = 8; y >= 0; y--)
            {
                sb.Append("  " + y + " ");
                for (int x = 0; x < 9; x++)
                {
                    var floor = gp.FloorPool[x, y];
                    var item = gp.ItemPool[x, y];
                    string cell;
                    if (floor == null || (int)floor.SquareState == 0) cell = "  ";
                    else if (item == null) cell = "..";
                    else cell = Code(item.GetComponent<ItemManager>());
                    sb.Append(cell).Append(' ');
                }
                sb.Append('\n');
            }
            sb.Append("    ");
            for (int x = 0; x < 9; x++) sb.Append(x).Append("  ");
            bool floors = false;
            foreach (var f in gp.FloorPool)
                if (f != null && (int)f.SquareState > (int)M_SquareState.Normal) floors = true;
            if (!floors) return sb.ToString();
            sb.Append("\n  floor:\n");
            for (int y = 8; y >= 0; y--)
            {
                sb.Append("  f" + y + " ");
                for (int x = 0; x < 9; x++) sb.Append(FloorCode(gp.FloorPool[x, y])).Append(' ');
                sb.Append('\n');
            }
            sb.Append("     ");
            for (int x = 0; x < 9; x++) sb.Append(x).Append("  ");
            return sb.ToString();
        }

        static string FloorCode(SquareManager f)
        {
            if (f == null) return "  ";
            int s = (int)f.SquareState;
            if (f.isBossPosition || s == (int)M_SquareState.Boss || s == (int)M_SquareState.BossBlock) return "bs";
            if (s == 0) return "  ";
            if (s == (int)M_SquareState.Normal) return "..";
            if (s >= (int)M_SquareState.Block1 && s <= (int)M_SquareState.Block3) return "s" + (s - 1);
            if (s >= (int)M_SquareState.Frozen1 && s <= (int)M_SquareState.Frozen4) return "i" + (s - 4);
            if (s >= (int)M_SquareState.Lock1 && s <= (int)M_SquareState.Lock3) return "l" + (s - 15);
            if (s >= (int)M_SquareState.Book1 && s <= (int)M_SquareState.Book3) return "k" + (s - 21);
            switch ((M_SquareState)s)
            {
                case M_SquareState.SantaGift: return "gf";
                case M_SquareState.MagicGrass: return "gr";
                case M_SquareState.ScorchedPlace: return "sc";
            }
            return s == 14 ? "--" : s.ToString("00");
        }

        static string Code(ItemManager im)
        {
            if (im == null) return "??";
            const string colours = "?BGORVYW";
            char c = (int)im.m_Color >= 1 && (int)im.m_Color <= 7 ? colours[(int)im.m_Color] : '?';
            switch (im.ItemType)
            {
                case M_ItemType.Normal: return im.m_Color == M_ItemColor.Color_specail_Scoreched ? "Sc" : c + (Hinted(im) ? "!" : " ");
                case M_ItemType.FourMarch_Row: return c + "-";
                case M_ItemType.FourMarch_Column: return c + "|";
                case M_ItemType.CrossMarch: return c + "+";
                case M_ItemType.SquareMarch: return c + "#";
                case M_ItemType.FiveMarch: return "5*";
                case M_ItemType.Stone: return "St";
                case M_ItemType.Book: return "Bk";
                case M_ItemType.SantaGift: return "Gf";
                case M_ItemType.BombBox: return "Bx";
                case M_ItemType.Dragon: return "D" + ((int)im.m_Color - (int)M_ItemColor.Color_Dragon1 + 1);
                default: return im.name.StartsWith("MagicBottle") ? "M" + BottleFill(im) : c != '?' ? c + "p" : "Sp";
            }
        }

        /// <summary>The piece plays its hint animation.</summary>
        static bool Hinted(ItemManager im)
        {
            var item = im.transform.FindChild("Item");
            var anim = item == null ? null : item.GetComponent<Animation>();
            return anim != null && (anim.IsPlaying("HintStart") || anim.IsPlaying("HintLoop"));
        }

        /// <summary>How full a magic bottle looks (0..3): the stage of the newest animation it plays.</summary>
        static int BottleFill(ItemManager im)
        {
            var skel = im.transform.FindChild("Item").GetComponent<SkeletonAnimation>();
            string anim = "";
            for (int t = 0; t < 64; t++)
            {
                var e = skel.state.GetCurrent(t);
                if (e != null) anim = e.ToString();
            }
            if (anim.StartsWith("pingzi_XH_lv3")) return anim.EndsWith("_TZ") ? 3 : 2;
            if (anim.StartsWith("pingzi_XH_lv2")) return anim.EndsWith("_TZ") ? 2 : 1;
            return anim.EndsWith("_TZ") ? 1 : 0;
        }
    }
}
