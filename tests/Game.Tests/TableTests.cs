/*
 * Tests the generic table reader on inline text. Rows load into TableItems, are found by id and by
 * file order, bar-separated cells become arrays, empty cells become empty arrays, and a bad number
 * cell throws FormatException. The last test loads the game's own table files through the shared
 * TableDB singleton and reads the default config row.
 */
using System;
using ClientCore;
using Xunit;

namespace Game.Tests
{
    // The table reader: tab-separated text, header first, columns in the row class's MapData order.
    public class TableTests
    {
        /// <summary>
        /// Id 7 comes before id 2, so lookup by id and lookup by position give different rows. The
        /// Lamp row leaves both array cells empty. The lines end in \r\n, and the sofa_model
        /// assertion shows the trailing carriage return does not reach the last cell.
        /// </summary>
        private const string ItemsText =
            "m_ID\tm_ItemName\tm_ItemAniName\tm_ItemAniPos\tm_UnlockContent\tm_BuyPrice\tm_PictureName\tm_ModleName\r\n" +
            "7\tSofa\tsofa_show\t1.5|2|0\t3|14|15\t250\tsofa_pic\tsofa_model\r\n" +
            "2\tLamp\tlamp_show\t\t\t80\tlamp_pic\tlamp_model\r\n";

        /// <summary>
        /// Each call builds a new table, so no test sees rows loaded by another.
        /// </summary>
        private static Table<TableItems> LoadItems()
        {
            Table<TableItems> table = new Table<TableItems>("Items");
            table.LoadText(ItemsText);
            return table;
        }

        [Fact]
        public void CellsFillTheRowInColumnOrderAndArrayCellsSplitOnBars()
        {
            // The indexer takes the row's id, so [7] is the first line of the file, not the
            // eighth.
            TableItems row = LoadItems()[7];

            Assert.Equal(7, row.m_ID);
            Assert.Equal(7, row.GetIndex());
            Assert.Equal("Sofa", row.m_ItemName);
            Assert.Equal("sofa_show", row.m_ItemAniName);
            // These array cells stay as strings: "1.5" is split out but not parsed, while
            // m_UnlockContent below becomes ints.
            Assert.Equal(new[] { "1.5", "2", "0" }, row.m_ItemAniPos);
            Assert.Equal(new[] { 3, 14, 15 }, row.m_UnlockContent);
            Assert.Equal(250, row.m_BuyPrice);
            Assert.Equal("sofa_pic", row.m_PictureName);
            Assert.Equal("sofa_model", row.m_ModleName);
        }

        [Fact]
        public void AnEmptyArrayCellGivesAnEmptyArray()
        {
            TableItems row = LoadItems()[2];

            // Two adjacent tabs give a zero-length array, not an array holding one empty string.
            Assert.Empty(row.m_ItemAniPos);
            Assert.Empty(row.m_UnlockContent);
            Assert.Equal(80, row.m_BuyPrice);
        }

        [Fact]
        public void RowsAreFoundByIdAndByFileOrder()
        {
            Table<TableItems> table = LoadItems();

            Assert.Equal(2, table.RowCount());
            Assert.Equal("Sofa", table.GetRowByIndex(0).m_ItemName);
            Assert.Equal("Lamp", table.GetRowByIndex(1).m_ItemName);
            Assert.True(table.ContainsRow(2));
            Assert.False(table.ContainsRow(3));
            // Asking for a missing id gives null rather than throwing.
            Assert.Null(table[3]);
        }

        [Fact]
        public void ANumberCellThatIsNotANumberNamesItsColumn()
        {
            Table<TableItems> table = new Table<TableItems>("Items");

            // The header here has only six columns and \n line ends, and "cheap" sits in the
            // m_BuyPrice column.
            FormatException error = Assert.Throws<FormatException>(() => table.LoadText(
                "m_ID\tm_ItemName\tm_ItemAniName\tm_ItemAniPos\tm_UnlockContent\tm_BuyPrice\n" +
                "1\tSofa\tsofa_show\t\t\tcheap\n"));

            Assert.Contains("m_BuyPrice", error.Message);
        }

        [Fact]
        public void TheGameConfigFileGivesRowOneItsStamina()
        {
            // Reads the game's real table files into the process-wide singleton, not inline text.
            TSingleton<TableDB>.Singleton.LoadTables();
            TableGameConfig config = TSingleton<TableDB>.Singleton.GameCofnigTable[TableGameConfig.GAME_CONFIG_DEFAULT_ID];

            Assert.Equal(5, config.m_InitStamina);
            Assert.Equal(5, config.m_MaxStamina);
            Assert.Equal(1, config.m_UseStamina);
            Assert.Equal(1800, config.m_StaminaRecoverTime);
        }
    }
}
