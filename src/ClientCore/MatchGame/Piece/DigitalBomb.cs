/*
 * Models a coloured countdown bomb whose hp is shown as text and which opens the GameFail window
 * when it reaches zero. creatHp sets the starting count. It prefers a fixed count placed at this
 * cell in the level config, and otherwise draws a count from the range configured for this bomb's
 * colour. ChangeText lowers the count by one per call and refreshes the label.
 */
using UnityEngine;

namespace ClientCore.MatchGame.Piece {

using TMPro;
 
 
public class DigitalBomb : NormalPiece
{
    private TextMeshPro textMesh;

    public DigitalBomb(int _x, int _y, string color) : base(_x, _y, color)
    {
        this.name = "digitalBomb";
        this.m_piece = TSingleton<PrefabPoolManager>.Singleton.SpawnObject(color + "_digitalBomb", PREFAB_TYPE.PIECE, 1);
        this.id = 70 + base.Type();
        this.pieceColor = color + "_digitalBomb";
        this.creatHp();
        this.createPiece();
    }

    public override void createPiece()
    {
        if (this.m_piece != null)
        {
            this._animator = this.m_piece.GetComponentInChildren<Animator>(true);
            this._spriteRender = this.m_piece.GetComponent<SpriteRenderer>();
            if (this._spriteRender == null)
            {
                this._spriteRender = this.m_piece.GetComponentInChildren<SpriteRenderer>();
            }
            this.setPosition(this.x,this.y); this.refreshComponent();
        }
    }

    private void creatHp()
    {
        for (int i = 0; i < GridManager.Instance().level.config.digital_piece.Length; i++)
        {
            // A digital_piece entry matches when isCreateDigital is set, postion[0] equals x and
            // postion[1] equals y; the first match sets hp and returns, skipping the random range.
            if ((GridManager.Instance().level.config.digital_piece[i].isCreateDigital && (GridManager.Instance().level.config.digital_piece[i].postion[0] == this.x)) && (GridManager.Instance().level.config.digital_piece[i].postion[1] == this.y))
            {
                this.hp = GridManager.Instance().level.config.digital_piece[i].count;
                this.textMesh = this.getGameObject().transform.GetComponentInChildren<TextMeshPro>();
                this.textMesh.text = this.hp.ToString();
                return;
            }
        }
        for (int j = 0; j < GridManager.Instance().level.config.piece_setting.Length; j++)
        {
            // Only piece ids 71 to 76 whose prefab matches this bomb's colour supply a bombCount
            // range.
            if (((GridManager.Instance().level.config.piece_setting[j].piece >= 71) && (GridManager.Instance().level.config.piece_setting[j].piece <= 76)) && (TSingleton<TableDB>.Singleton.PieceTable[GridManager.Instance().level.config.piece_setting[j].piece].m_PiecePrefab == this.pieceColor))
            {
                // bombCount is a comma-separated list whose first and last numbers are used as the
                // bounds, so "3,6" gives bounds 3 and 6.
                string[] boundTexts = GridManager.Instance().level.config.piece_setting[j].bombCount.Split(",".ToCharArray());
                int[] bounds = new int[boundTexts.Length];
                for (int k = 0; k < boundTexts.Length; k++)
                {
                    if (string.IsNullOrEmpty(boundTexts[k]))
                    {
                        Debug.Log("bombCount Null");
                    }
                    bounds[k] = StringUtils.StringToInt(boundTexts[k]);
                }
                // Random.Range with ints excludes the upper bound, so bounds 3 and 6 yield 3, 4 or
                // 5. A later matching setting replaces an earlier one, and with no match hp keeps
                // its prior value.
                this.hp = UnityEngine.Random.Range(bounds[0], bounds[bounds.Length - 1]);
            }
        }
        this.textMesh = this.getGameObject().transform.GetComponentInChildren<TextMeshPro>();
        this.textMesh.text = this.hp.ToString();
    }

    public void ChangeText()
    {
        if (this.hp > 0)
        {
            this.hp--;
            this.textMesh.text = this.hp.ToString();
        }
        // Checked after the decrement, so a bomb at 1 shows 0 and opens GameFail in the same call;
        // a call made at 0 also opens it.
        if (this.hp == 0)
        {
            TSingleton<UIManager>.Singleton.ShowWindow("GameFail", new object[0], UILayer.Popup, null);
        }
    }
}


}
