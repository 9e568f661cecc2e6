using UnityEngine;

namespace ClientCore
{
    /// <summary>
    /// A flip door in the under layer. While it is not avaliable (closed) the cell counts as an
    /// obstacle and the piece on it ignores crushes and events. Flip turns it over, open to closed
    /// or back; isFlipDoor is true while it is turning. The door itself is never crushed. The
    /// prefab's SpriteList holds the open sprite then the closed one.
    /// </summary>
    public class FlipDoor : BaseObstacle
    {
        public bool avaliable;
        public bool isFlipDoor = false;

        public FlipDoor(int _x, int _y, bool _avaliable) : base(_x, _y, 1)
        {
            name = "flipdoor";
            layer = "under";
            moveable = false;
            pieceColor = "flipdoor";
            id = 331;
            avaliable = _avaliable;
            refreshPiece();
        }

        public override void createPiece()
        {
            m_piece = TSingleton<RPrefab>.Singleton.Instantiate("Prefabs/Objects", "flipdoor");
            base.createPiece();
        }

        public override void onCrush(string origin)
        {
        }

        /// <summary>
        /// Turns the door over; the state changes when the flash effect ends.
        /// </summary>
        public void Flip()
        {
            if (isFlipDoor)
            {
                return;
            }
            isFlipDoor = true;
            EffectManager.playFlipDoorEffect(Common.getPiecePosition(x, y), Vector3.zero, () =>
            {
                avaliable = !avaliable;
                refreshPiece();
                isFlipDoor = false;
            });
        }

        public override void refreshPiece()
        {
            if (m_piece == null)
            {
                return;
            }
            int index = avaliable ? 0 : 1;
            if (spriteList != null && spriteRender != null && spriteList.sprites.Length > index)
            {
                spriteRender.sprite = spriteList.sprites[index];
            }
        }
    }
}
