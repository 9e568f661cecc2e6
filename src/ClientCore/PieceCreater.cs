/*
 * Turns a level config name into a new board piece at a cell, and picks which effect table row a
 * variant uses. Names are tried in a fixed order: empty markers, random colour, plain colour,
 * fixed keywords, then names split at their last underscore into head and tail. In that split, a
 * numeric tail is hit points and a colour head selects a coloured special. Any name left unmatched
 * throws instead of returning null, so callers only see null for the empty markers.
 */
using System;
using ClientCore.MatchGame.Piece;

namespace ClientCore
{
    /// <summary>
    /// Makes board pieces from their config names: the prefab names of the piece and obstacle
    /// tables that the level layers hold, "random" for a random colour, "none" or "" for nothing.
    /// Obstacles with hit points are named "name_hp" (biscuits_2, cake_3, whitechoc_1); coloured
    /// specials "colour_kind" (red_fish, red_digitalBomb, red_coloring).
    /// </summary>
    public static class PieceCreater
    {
        public static BasePiece createPieceByConfigName(string name, int x, int y)
        {
            // Null, empty, none or 0 means the layer holds nothing in that cell, so the caller
            // gets null rather than an exception.
            if (string.IsNullOrEmpty(name) || name == "none" || name == "0")
            {
                return null;
            }
            if (name == "random")
            {
                // The colour comes from PieceControl.getRandomType, which reads and caches the
                // level's colours on first use.
                return new NormalPiece(x, y, GridManager.Instance().pieceControl.getRandomType());
            }
            // Colours are checked before the keyword switch and the underscore split, so a plain
            // colour name never reaches them.
            if (Common.isStringAColor(name))
            {
                return new NormalPiece(x, y, name);
            }

            switch (name)
            {
                // Both rainbow and bomb make the rainbow piece, while the sized names Little to
                // Large make a Bomb that keeps the name.
                case "rainbow":
                case "bomb":
                    return new Rainbow(x, y, "rainbow");
                case "Little":
                case "Small":
                case "Middle":
                case "Large":
                    return new Bomb(x, y, name);
                case "stream":
                    return new Stream(x, y);
                case "blackchoc":
                    return new Blackchoc(x, y);
                case "coom":
                    return new Coom(x, y);
                case "bees":
                    return new Bees(x, y);
                case "lock":
                    return new Lock(x, y);
                case "chess":
                    return new Chess(x, y);
                case "jellymachine":
                    return new JellyMachine(x, y);
                case "collect":
                    return new Collect(x, y, 0);
                // A bare shield gets one hit point and a bare flipdoor is made with true, the same
                // as shield_1 or a flipdoor with a positive suffix.
                case "shield":
                    return new Shield(x, y, 1);
                case "jam":
                    return new Jam(x, y);
                case "flipdoor":
                    return new FlipDoor(x, y, true);
            }

            // Splitting at the last underscore keeps multi-part heads whole: red_striped_v gives
            // head red_striped and tail v. A name that starts with an underscore is not split.
            int split = name.LastIndexOf('_');
            if (split > 0)
            {
                string head = name.Substring(0, split);
                string tail = name.Substring(split + 1);
                int hp;
                // cake_3 gives head cake and hp 3. A numeric tail whose head is not listed falls
                // through to the exception.
                if (int.TryParse(tail, out hp))
                {
                    switch (head)
                    {
                        case "biscuits":
                            return new Biscuits(x, y, hp);
                        case "cake":
                            return new Cake(x, y, hp);
                        case "cupcake":
                            return new Cupcake(x, y, hp);
                        case "shield":
                            return new Shield(x, y, hp);
                        case "strawberry":
                            return new Strawberry(x, y, hp);
                        case "yun":
                            return new Cloud(x, y, hp);
                        case "popsicle":
                            return new Popsicle(x, y, hp);
                        case "whitechoc":
                            return new Whitechoc(x, y, hp);
                        case "honeyPot":
                            return new HoneyPot(x, y, hp);
                        case "ice":
                            return new Ice(x, y, hp);
                        case "tree":
                            // Trees are always made blue; the name only sets hit points.
                            return new Tree("blue", x, y, hp);
                        case "flipdoor":
                            // flipdoor_0 is made with false, and any positive number with true.
                            return new FlipDoor(x, y, hp > 0);
                    }
                }
                else if (Common.isStringAColor(head))
                {
                    switch (tail)
                    {
                        case "digitalBomb":
                            return new DigitalBomb(x, y, head);
                        case "coloring":
                            return new Coloring(x, y, head);
                        case "palette":
                            return new Palette(head, x, y);
                        case "fish":
                            return new Fish(x, y, head);
                        case "wrapped":
                            return new Wrapped(x, y, head);
                        case "xshape":
                            return new CombianFish(x, y, head, "xshape", false);
                    }
                }
                else if (head.EndsWith("_striped") && Common.isStringAColor(head.Substring(0, head.Length - 8)))
                {
                    // red_striped_v and red_striped_h: a fish carrying a column or a row blast.
                    return new CombianFish(x, y, head.Substring(0, head.Length - 8), "striped", tail == "v");
                }
            }

            // Reached for every name no branch matched, including a colour head with an unknown
            // tail.
            throw new ArgumentException("PieceCreater: no piece for config name " + name);
        }

        /// <summary>
        /// The PieceEffctTable row to use for effect effectId shown for variant type (a colour
        /// index, 0 for none): effectId + type when the table has that row, otherwise effectId.
        /// </summary>
        public static int checkPieceEffectNeedChange(int effectId, int type)
        {
            // For effectId 100 and type 3 the candidate is row 103, returned only if the table
            // holds that row.
            int changed = effectId + type;
            // Type 0 returns effectId without a table lookup.
            if (type != 0 && TSingleton<TableDB>.Singleton.PieceEffctTable.ContainsRow(changed))
            {
                return changed;
            }
            return effectId;
        }
    }
}
