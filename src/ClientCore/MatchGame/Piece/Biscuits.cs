/*
 * Defines a multi-hit biscuits obstacle on the bottom layer whose sprite follows its remaining hp.
 * Each crush plays a sound and a crush effect. At hp 0 the piece disappears; otherwise the sprite
 * steps down.
 */
using UnityEngine;

namespace ClientCore.MatchGame.Piece
{
	public class Biscuits : BaseObstacle
	{
        private SpriteList      _spriteList;

		public Biscuits(int _x, int _y, int _hp) : base(_x, _y, _hp)
		{
			name		= "biscuits";
			layer		= "bottom";
			moveable	= false;
			
			id			= 181;
		}
		
		public override	void createPiece()
		{
			pieceColor	= "biscuits_" + hp;
            m_piece     = TSingleton<PrefabPoolManager>.Singleton.SpawnObject("biscuits", PREFAB_TYPE.PIECE, 1);
            setPosition(x, y);
            // The SpriteList is cached here because refreshPiece reads it on every hit.
            _spriteList = m_piece.GetComponent<SpriteList>();

			base.createPiece();
            refreshPiece();
		}
		
		public override void onCrush(string origin)
		{
		    if (!isCrushing)
		    {
		        base.onCrush(origin);
		        TSingleton<AudioMain>.Singleton.eventInit(AudioType.BOX_DEFRAUD);
		        if (hp == 0)
		        {
		            isCrushing = true;
		            onDisappear();
		            EffectManager.playBiscuitCrushEffect(Common.getPiecePosition(x, y), hp, () => { });
		        }
		        else if (hp > 0)
		        {
		            refreshPiece();
		            EffectManager.playBiscuitCrushEffect(Common.getPiecePosition(x, y), hp, () => { });
		        }
		    }
		}

        public override void refreshPiece()
        {
            if (hp > 0)
            {
                pieceColor = "biscuits_" + hp;
                // Sprites are indexed by hp minus one, so hp 3 shows sprites[2]. At hp 0 the
                // sprite is left unchanged.
                spriteRender.sprite = _spriteList.sprites[hp - 1];
            }
        }
	}
}
