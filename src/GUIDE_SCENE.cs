/// <summary>
/// Where a tutorial step is shown (NewbieGuide m_Scene). The scenes use their SceneType values
/// (2 the map, 3 a level); the story comes after them.
/// </summary>
public enum GUIDE_SCENE : byte
{
    DRAMA = 4
}
