/// <summary>
/// The kind of a played cutscene; CutsceneManager records none yet.
/// </summary>
public enum CutsceneType
{
    None
}
