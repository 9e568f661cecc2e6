/*
 * Item with id 6 that crushes the top piece of the clicked cell. During guide step 23, only a cell
 * accepted by GuideSelected counts. Empty cells and pieces colored collect or bomb are ignored.
 * Otherwise one itemChuiziCount is spent and saved, the hammer effect plays and the active game
 * item is cleared. After 0.6 s the piece crushes and the item UI is reset.
 */
using System;

namespace ClientCore.MatchGame.Item
{
    public class Eraser : BaseItem
    {
        public Eraser(Action action) : base(action)
        {
            itemID = 6;
        }

        public override void onClickPiece(int x, int y)
        {
            bool DoEraser = true;

            //新手引导
            TableNewbieGuide curTmpGuideCfg = GuideManager.instance.curGuideCfg;
            if (curTmpGuideCfg != null && curTmpGuideCfg.m_ID == 23)
            {
                DoEraser = GridManager.instance.GuideSelected(x, y);
            }

            if (DoEraser)
            {
                // Runs for every accepted click, even when the piece is then ignored.
                base.onClickPiece(x, y);
                BasePiece piece = null;
                piece = GridManager.Instance().m_grids[x, y].getHighestPiece();
                if (piece != null)
                {
                    if (piece.pieceColor != "collect" && piece.pieceColor != "bomb")
                    {
                        UserSetting setting = GameRecord.User;
                        setting.itemChuiziCount--;
                        TSingleton<GameRecord>.Singleton.SaveUser(true);

                        EffectManager.playItemHammerEffect(Common.getPiecePosition(piece.x, piece.y), () =>
                        {
                        });
                        GridManager.Instance().gameItem = null;
                        LeanTween.delayedCall(0.6f, () =>
                        {
                            piece.onCrush("Special");
                            onItemUsed();
                            GameItemManager.instance.initItem();
                            SoundManager.instance.PlayAudio((int)AUDIOCLIP_LIST.AUDIOCLIP_USESKILL, 0);
                            GamePanelControl.instance.itemsMask.gameObject.SetActive(false);
                            GameItemManager.instance.items[0].transform.SetParent(GamePanelControl.instance.propsItems.transform);
                        });
                       
                    }
                }
            }
        }
    }
}
