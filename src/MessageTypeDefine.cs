/// <summary>
/// Static holder for one shared message type key string, CHANGE_STH.
/// </summary>
public class MessageTypeDefine
{
	public static string CHANGE_STH = "changesth";
}
