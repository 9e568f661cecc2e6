using System;

namespace MatchGame.MapEditor
{
    /// <summary>
    /// One level as the map editor saves it (JSON). The board is column x row cells; grid holds one
    /// character per cell, row-major ('1' a valid cell), and piece holds the layers (0 top, 1 middle,
    /// 2 bottom, 3 under) of piece and obstacle ids, indexed [layer].row[y].col[x].
    /// </summary>
    [Serializable]
    public class EditorModelLevel
    {
        public string leveltype;
        public int column;
        public int row;
        public string grid = string.Empty;
        public int step;
        public int[] star = new int[0];
        public EditorModelPieceLayer[] piece = new EditorModelPieceLayer[0];
        public EditorModelPieceSetting[] piece_setting = new EditorModelPieceSetting[0];
        public EditorModelPieceItem[] target_common = new EditorModelPieceItem[0];
        public EditorModelCollectItem[] target_collect = new EditorModelCollectItem[0];
        public EditorModelBossTarget target_boss = new EditorModelBossTarget();
        public EditorModelHiddenItem[] hidden = new EditorModelHiddenItem[0];
        public EditorModelPortalItem[] portal = new EditorModelPortalItem[0];
        public EditorModelConveyorItem[] conveyor = new EditorModelConveyorItem[0];
        public EditorModelPortItem[] portType = new EditorModelPortItem[0];
        public EditorModelPocketItem[] pocketType = new EditorModelPocketItem[0];
        public EditorModelDigitalItem[] digital_piece = new EditorModelDigitalItem[0];
        public int weekly_type;
        public int weekly_next;
        public EditorWeeklyParams[] weekly_params = new EditorWeeklyParams[0];
    }
}
