/*
 * Middle-layer obstacle that is never removed: each crush plays a hit effect, and when hp reaches
 * zero it resets to 3 and throws jam onto a few random cells. generateJam takes candidates from
 * getPieces and shuffles them. It marks each chosen cell with isTargetByStrawberry until the
 * flying effect lands and createJam runs, so later throws skip that cell. The sprite is rebuilt by
 * hp through refreshPiece.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ClientCore.MatchGame.Piece
{
    public class Strawberry : BaseObstacle
    {
        public Strawberry(int _x, int _y, int _hp) : base(_x, _y, _hp)
        {
            name = "strawberry";
            layer = "middle";
            moveable = false;
            // The prefab is built here through refreshPiece, and createPiece is empty.
            refreshPiece();
            id = 151;
        }

        private void createJamInGrid(Point to)
        {
            EffectManager.playStrawberryFlyEffect(Common.getPiecePosition(x, y), Common.getPiecePosition(to.x, to.y), () =>
            {
                GridManager.Instance().m_grids[to.x, to.y].createJam();
                GridManager.Instance().m_grids[to.x, to.y].isTargetByStrawberry = false;
            });
        }

        public override void createPiece()
        {
        }

        private void generateJam()
        {
            List<Point> list = getPieces();
            if (list.Count > 0)
            {
                shufflePieces(list);
                // The count comes from GetRandom(1, 4), capped by the number of candidates; e.g. a
                // draw of 3 with 2 candidates throws 2 jams.
                int jamCount = Mathf.Min(list.Count, ToolsFunctions.GetRandom(1, 4));
                GridManager manager = GridManager.Instance();
                for (int i = 0; i < jamCount; i++)
                {
                    // The target is reserved while the jam flies and freed on landing.
                    manager.m_grids[list[i].x, list[i].y].isTargetByStrawberry = true;
                    createJamInGrid(list[i]);
                }
            }
        }

        private List<Point> getPieces()
        {
            List<Point> list = new List<Point>();
            GridManager manager = GridManager.Instance();
            Level level = manager.getLevelConfig();
            int i;
            int j;
            for (i = 0; i < level.getColumn(); i++)
            {
                for (j = 0; j < level.getRow(); j++)
                {
                    // Candidates are valid cells with no bottom piece, no pending reservation, no
                    // conveyor, and a middle piece that is not a strawberry.
                    if (level.isValid(i, j) && manager.m_grids[i, j].bottomPiece == null && manager.m_grids[i, j].isTargetByStrawberry == false && manager.m_grids[i, j].middlePiece != null && manager.m_grids[i, j].middlePiece.name != this.name && manager.m_grids[i, j].conveyorPiece == null)
                    {
                        list.Add(new Point(i, j));
                    }
                }
            }
            return list;
        }

        public override void onCrush(string origin)
        {
            base.onCrush(origin);
            // The piece is hidden during the hit effect and scaled back in its callback.
            getGameObject().transform.localScale = new Vector3(0, 0, 1);
            if (hp == 0 && !isCrushing)
            {
                isCrushing = true;
                // hp is reset before the effect ends, so the callback's refreshPiece draws the
                // "strawberry_3" sprite.
                hp = 3;
                EffectManager.playStrawberryCrushEffect(Common.getPiecePosition(x, y), () => {
                    getGameObject().transform.localScale = new Vector3(1, 1, 1);
                    isCrushing = false;
                    refreshPiece();
                });
                generateJam();
            }
            else
            {
                EffectManager.playStrawberryCrushEffect(Common.getPiecePosition(x, y), () => {
                    getGameObject().transform.localScale = new Vector3(1, 1, 1);
                    refreshPiece();
                });
            }
            
        }

        public override void onNormalAffect()
        {
            onCrush(string.Empty);
        }

        /// <summary>
        /// Empty override: no disappear effect is played.
        /// </summary>
        public override void playDisappearEffect()
        {

        }

        public override void refreshPiece()
        {
            // At hp 0 nothing is drawn; e.g. hp 2 loads "strawberry_2".
            if (hp > 0)
            {
                base.refreshPiece();
                pieceColor = "strawberry_" + hp;
                m_piece = TSingleton<RPrefab>.Singleton.Instantiate("Prefabs/Objects", pieceColor);
                setPosition(x, y);
            }
        }

        /// <summary>
        /// Swaps each position i with the index that GetRandom(i, list.Count) returns; callers then
        /// take entries from the front.
        /// </summary>
        private void shufflePieces(List<Point> list)
        {
            int i;
            for (i = 0; i < list.Count; i++)
            {
                int change = ToolsFunctions.GetRandom(i, list.Count);
                Point temp = list[i];
                list[i] = list[change];
                list[change] = temp;
            }
        }
    }
}
