/*
 * Turns a bear into a rocket variant. After the Bear constructor has built and placed its normal
 * prefab, this constructor swaps in a rocket prefab and positions it again. Its first crush adds
 * to the bear's own crush: it launches five fish of random colour from the bear and plays collect
 * and firework effects.
 */
using UnityEngine;

namespace ClientCore.MatchGame.Piece
{
    public class BearRocket : Bear
    {
        public BearRocket(Point _from, Point _to) : base(_from, _to)
        {
            // Bear.createSprite is private, so this call reaches the rocket version.
            // setBearPosition must run again because the new object has not yet been placed,
            // scaled or rotated.
            createSprite();
            setBearPosition();
        }

        private void createFishes()
        {
            for (int i = 0; i < 5; ++i)
            {
                // Each fish starts on the anchor cell and is moved to the bear's world x and y,
                // keeping its own z. It crushes itself 0.2 seconds later.
                BasePiece fish = PieceCreater.createPieceByConfigName(GridManager.Instance().pieceControl.getRandomType() + "_fish", from.x, from.y);
                (fish as Fish).hitEffect = PIECE_EFFCT_TYPE.FISH_HIT_COLOR;
                fish.isHoldGrid = true;
                fish.noEffect = true;
                Vector3 v = fish.getGameObject().transform.position;
                v.x = m_piece.transform.position.x;
                v.y = m_piece.transform.position.y;
                fish.getGameObject().transform.position = v;
                LeanTween.delayedCall(0.2f, () =>
                {
                    fish.onCrush("Special");
                });
            }
            EffectManager.playWeeklyRocketCollectEffect(Common.getPiecePosition(x, y), true);
        }

        private void createSprite()
        {
            SpriteRenderer replaced = m_piece.GetComponentInChildren<SpriteRenderer>();
            // The old object's renderer is read before the object goes back to the pool, because
            // the lookup below compares against it.
            TSingleton<PrefabPoolManager>.Singleton.DespawnObject(m_piece, PREFAB_TYPE.PIECE);

			if(isBox)
                m_piece = TSingleton<RPrefab>.Singleton.Instantiate("Prefabs/Objects", "hidden2_zs", null);
			else
                m_piece = TSingleton<RPrefab>.Singleton.Instantiate("Prefabs/Objects", "hidden1_zs", null);

            // The base constructor registered the replaced sprite for hiding; the new one takes its place.
            Vector2 pos = new Vector2(x, y);
            if (GridManager.Instance().createManager._dicHidden.ContainsKey(pos) && GridManager.Instance().createManager._dicHidden[pos] == replaced)
                GridManager.Instance().createManager._dicHidden[pos] = m_piece.GetComponentInChildren<SpriteRenderer>();
        }

        public override void onCrush(string origin)
        {
            // Read before the base call, because that call sets isCrushing on the first crush.
            bool wasCrushing = isCrushing;
            base.onCrush(origin);
            // Fish and the firework play once, with the bear's first crush.
            if (!wasCrushing)
            {
                createFishes();
                EffectManager.playWeeklyFireworkExplosiveEffect(m_piece.transform.position);
            }
        }
    }
}
