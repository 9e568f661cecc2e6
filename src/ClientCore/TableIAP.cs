/*
 * Maps one in-app purchase row to its Google Play and Apple store ids, and to a Unity Purchasing
 * product type that is read as an integer.
 */
using UnityEngine.Purchasing;

namespace ClientCore
{
    public class TableIAP : TableInterface
    {
        public int m_ID;

        public string idGooglePlayStore;

        public string idAppleStore;

        public ProductType productType;

        public TableIAP()
        {
        }

        public override void MapData(ISerializer s)
        {
            m_ID = MapIndex(s);
            s.Parse(ref idGooglePlayStore);
            s.Parse(ref idAppleStore);
			
			// The cast does not validate the int; 0 gives ProductType.Consumable, and an
			// out-of-range number yields an undefined enum value.
			int type = 0;
			s.Parse(ref type);
			productType = (ProductType)type;
        }
    }
}
