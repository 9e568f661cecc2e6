/*
 * Models a bear that covers the rectangle between the cells from and to. The constructor picks a
 * prefab from the rectangle's shape, then centres, scales and rotates it over the covered cells
 * and records the area. canCrush reports whether any covered cell still has ice. onCrush acts only
 * on the first crush: it crushes the highest piece on each covered cell, removes the bear's object
 * and adds score.
 */
using UnityEngine;

namespace ClientCore.MatchGame.Piece
{
	public class Bear : BasePiece
	{
        protected Point         from;
        public bool             isBox;
        public BEAR_TYPE        m_BearType;
        protected Point         to;
        protected int           area;
        /// <summary>
        /// Starts true so that setBearPosition scales the sprite. createSprite clears it for
        /// rectangles of exactly 2x3 or 3x2, and it runs earlier in the constructor, so the change
        /// takes effect.
        /// </summary>
        private bool            needScale = true;
        
		public Bear(Point _from, Point _to)
        {
            name = "bear";
            layer = "bear";
            from = _from;
            to = _to;
            hp = 1;
            x = from.x;
            y = from.y;
            pieceColor = "bear";

            createSprite();
            setBearPosition();

            id = 191;

            countArea();
        }

        private void addScore()
        {
            // The score parameters are the bear's name, a count of 1 and its anchor cell.
            string[] scoresParameter = new string[] { name, 1.ToString(), x.ToString(), y.ToString() };
            GridManager.Instance().targetManager.addScore(Constants.score_bear_per_piece, scoresParameter);
        }

        public bool canCrush()
        {
            bool    isCan   = true;
            GridManager manager = GridManager.Instance();
            // Each loop runs from the smaller to the larger coordinate, so from and to may be
            // given in either order. The break leaves only the inner loop, but isCan stays false
            // once any ice is found.
            for (int _x = from.x >= to.x ? to.x : from.x; _x <= (from.x >= to.x ? from.x : to.x); _x++)
                for (int _y = from.y >= to.y ? to.y : from.y; _y <= (from.y >= to.y ? from.y : to.y); _y++)
                    if (manager.m_grids[_x, _y].haveIce())
                    {
                        isCan = false;
                        break;
                    }

            return isCan;
        }

        private void createSprite()
        {
            // Equal spans make a square. For example, (0,0) to (1,1) gives spans of 1 and 1, which
            // selects the bear1 prefab.
            isBox = Mathf.Abs(from.x - to.x) == Mathf.Abs(from.y - to.y);
            if (isBox)
            {
                m_piece = TSingleton<RPrefab>.Singleton.Instantiate("Prefabs/Objects", "bear1", null);
                m_BearType = BEAR_TYPE.BEAR2;
                name = "bear1";
            }
            else if ((Mathf.Abs(from.x - to.x) + 1) % 2 == 0 && (Mathf.Abs(from.y - to.y) + 1) % 3 == 0 || (Mathf.Abs(from.x - to.x) + 1) % 3 == 0 && (Mathf.Abs(from.y - to.y) + 1) % 2 == 0)
            {
                // Reached when the width and height (span plus one) are a multiple of 2 and a
                // multiple of 3, in either order; for example, (0,0) to (3,5) gives 4 by 6. A
                // rectangle of exactly 2 by 3 or 3 by 2 keeps the prefab at its own size.
                m_piece = TSingleton<RPrefab>.Singleton.Instantiate("Prefabs/Objects", "bear3", null);
                if (Mathf.Abs(from.x - to.x) + 1 == 2 && Mathf.Abs(from.y - to.y) + 1 == 3 || Mathf.Abs(from.x - to.x) + 1 == 3 && Mathf.Abs(from.y - to.y) + 1 == 2)
                    needScale = false;
                m_BearType = BEAR_TYPE.BEAR3;
                name = "bear3";
            }
            else
            {
                // Every other shape falls through to bear2, for example 1 by 2 or 1 by 4.
                m_piece = TSingleton<RPrefab>.Singleton.Instantiate("Prefabs/Objects", "bear2", null);
                m_BearType = BEAR_TYPE.BEAR1;
                name = "bear2";
            }

            Vector2 pos = new Vector2(x, y);
            // The renderer is registered under the anchor cell only once, so a later bear at the
            // same cell leaves the earlier entry in place.
            if (!GridManager.Instance().createManager._dicHidden.ContainsKey(pos))
                GridManager.Instance().createManager._dicHidden.Add(pos, m_piece.GetComponentInChildren<SpriteRenderer>());
        }

        private void crushAbovePieces()
        {
            GridManager manager = GridManager.Instance();
            // Striped, fish and bomb pieces on covered cells are skipped. Every other highest
            // piece is crushed with origin Special.
            for (int _x = from.x >= to.x ? to.x : from.x; _x <= (from.x >= to.x ? from.x : to.x); _x++)
                for (int _y = from.y >= to.y ? to.y : from.y; _y <= (from.y >= to.y ? from.y : to.y); _y++)
                    if (manager.m_grids[_x, _y].getHighestPiece() != null && manager.m_grids[_x, _y].getHighestPiece().name != "striped" &&
                            manager.m_grids[_x, _y].getHighestPiece().name != "fish" && manager.m_grids[_x, _y].getHighestPiece().name != "bomb")
                        manager.m_grids[_x, _y].getHighestPiece().onCrush("Special");
        }

        public Point getFrom()
        {
            return from;
        }

        private Vector3 getScale()
        {
            return ToolsFunctions.GetScale(from.x, from.y, to.x, to.y);
        }

        private void countArea()
        {
            int height = Mathf.Abs(from.y - to.y) + 1;
            int width = Mathf.Abs(from.x - to.x) + 1;
            area = height * width;
        }

        public Point getTo()
        {
            return to;
        }

		public int GetArea()
		{
			return area;
		}

        public override void onCrush(string origin)
        {
            base.onCrush(origin);
            // isCrushing stops a second crush from repeating the cleanup and the score.
            if (!isCrushing)
            {
                isCrushing = true;
                crushAbovePieces();
                onDisappear();
                addScore();
            }
        }

        public void onDisappear()
        {
            GameObject.Destroy(m_piece);
        }

        protected void setBearPosition()
        {
            // The object sits at the midpoint of the two corner cells, pushed 0.1 along z.
            getGameObject().transform.position	= (Common.getPiecePosition(from.x, from.y) + Common.getPiecePosition(to.x, to.y)) / 2f + new Vector3(0, 0, 0.1f);
            getGameObject().transform.SetParent(GameObject.Find("board/pieces").transform);
            if (needScale)
                getGameObject().transform.localScale	= getScale();

			// When the x span is larger, for example (0,0) to (2,1), the object is turned 90
			// degrees about z.
			if(Mathf.Abs(from.x - to.x) > Mathf.Abs(from.y - to.y))
				getGameObject().transform.Rotate(0f, 0f, 90f);
        }
	}
}
