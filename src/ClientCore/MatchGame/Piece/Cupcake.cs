/*
 * Models a multi-layer cupcake obstacle whose sprite comes from a SpriteList on a pooled prefab,
 * with one sprite per hp. Each crush runs the base crush and hides the renderer while
 * playCupcakeCrushEffect plays. It then either redraws the sprite for the hp left or, at zero hp,
 * calls onDisappear once the effect ends.
 */
using UnityEngine;

namespace ClientCore.MatchGame.Piece {


public class Cupcake : BaseObstacle
{
    private SpriteList _spriteList;

    public Cupcake(int _x, int _y, int _hp) : base(_x, _y, _hp)
    {
        this.name = "cupcake";
        this.layer = "middle";
        this.moveable = false;
        this.disappearTime = 0f;
        this.id = 121;
    }

    public override void createPiece()
    {
      
        pieceColor = "cupcake_"+ hp ;
        m_piece = TSingleton<PrefabPoolManager>.Singleton.SpawnObject("cupcake" ,PREFAB_TYPE.PIECE , 1);


        
        setPosition(x , y);   refreshComponent();

        _spriteList = m_piece.GetComponent<SpriteList>();

        base.createPiece();
        refreshPiece();
    }

    

    public override void onCrush(string origin)
    {

        base.onCrush(origin);
        if (!base.isCrushing)
        {
            this.m_piece.GetComponentInChildren<SpriteRenderer>().enabled = false;
            if (this.hp == 0)
            {
                base.isCrushing = true;
                // The effect is given one more than the hp left, so it receives 1 when hp has
                // reached 0.
                EffectManager.playCupcakeCrushEffect(Common.getPiecePosition(this.x, this.y), this.hp + 1, delegate {
                    this.m_piece.GetComponentInChildren<SpriteRenderer>().enabled = true;
                    this.onDisappear();
                });
            }
            else if (this.hp > 0)
            {
                EffectManager.playCupcakeCrushEffect(Common.getPiecePosition(this.x, this.y), this.hp + 1, delegate {
                    this.m_piece.GetComponentInChildren<SpriteRenderer>().enabled = true;
                });
                this.refreshPiece();
            }
        }
    }

    public override void onNormalAffect()
    {
        this.onCrush(string.Empty);
    }

    /// <summary>
    /// Left empty: the cupcake's removal visuals come from the crush effect played in onCrush.
    /// </summary>
    public override void playDisappearEffect()
    {
    }

    public override void refreshPiece()
    {
        if (this.hp > 0)
        {
            this.pieceColor = "cupcake_" + this.hp;
            // Sprites are indexed by hp - 1, so hp 3 uses sprites[2]; the list needs at least as
            // many entries as the highest hp.
            this.spriteRender.sprite = this._spriteList.sprites[this.hp - 1];
        }
    }
}


}
