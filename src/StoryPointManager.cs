/// <summary>
/// MainPanelControl creates one and calls nothing on it; the story points themselves are read
/// from TableDB.StoryPointTable where they are used.
/// </summary>
public class StoryPointManager
{
}
