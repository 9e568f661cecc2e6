namespace ClientCore
{
    /// <summary>
    /// A scene's type is also its SceneConfig row id: EnterScene(2) opens the map (HALL), 3 a level.
    /// MainPanel names the map's row where a window goes back to it.
    /// </summary>
    public enum SceneType
    {
        HALL = 2,
        GAME = 3,
        MainPanel = HALL
    }
}
