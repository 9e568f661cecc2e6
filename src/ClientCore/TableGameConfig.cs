/*
 * Holds one game-config row of stamina, money, pet and timing settings, filled by MapData from a
 * serializer in a fixed sequence that starts with the row index.
 */
namespace ClientCore
{
    public class TableGameConfig : TableInterface
    {
        /// <summary>
        /// Because this is a const, the value 1 is compiled into every place that reads it, so
        /// changing it means rebuilding those callers too.
        /// </summary>
        public const int GAME_CONFIG_DEFAULT_ID = 1;

        public int m_GameBeginTime;
        public int[] m_GiftLimitTime;
        public int m_ID;
        public int m_InitStamina;
        public float m_LastMapReduceHeight;
        public int m_MaxGiftStamina;
        public int m_MaxGiveMeStamina;
        public int m_MaxPetTouchTime;
        public int m_MaxStamina;
        public int[] m_Money;
        public int m_ObtainPetFoodAwardID;
        public int m_StaminaPiece;
        public int m_StaminaRecoverTime;
        public int m_UseStamina;
        public TableGameConfig()
        {
        }

        public override void MapData(ISerializer s)
        {
            // MapIndex reads the index and passes it to the serializer's SetCurrentID before any
            // other field is parsed.
            m_ID = MapIndex(s);
            s.Parse(ref m_InitStamina);
            s.Parse(ref m_MaxStamina);
            s.Parse(ref m_StaminaPiece);
            s.Parse(ref m_UseStamina);
            s.Parse(ref m_StaminaRecoverTime);
            s.Parse(ref m_Money);
            s.Parse(ref m_MaxGiveMeStamina);
            s.Parse(ref m_MaxGiftStamina);
            s.Parse(ref m_GameBeginTime);
            s.Parse(ref m_MaxPetTouchTime);
            s.Parse(ref m_ObtainPetFoodAwardID);
            s.Parse(ref m_LastMapReduceHeight);
            s.Parse(ref m_GiftLimitTime);
        }
    }
}
