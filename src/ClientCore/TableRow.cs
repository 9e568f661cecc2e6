/*
 * Holds the static ClearSerializer that every TableInterface constructor passes to MapData.
 */
namespace ClientCore
{
    public class TableRow
    {
        public TableRow()
        {
        }

        public static ClearSerializer g_ClearSerializer = new ClearSerializer();
    }
}
