/*
 * The constructor splits the whole text once into header names and a list of cell arrays. After
 * that, NextRow chooses a row and resets the cell cursor, and each Parse overload consumes one
 * cell through NextCell. Table drives the loop, lets each row class call Parse, then compares
 * ColumnsRead with the header. Numbers parse with the invariant culture, so 1.5 reads the same on
 * every device locale. A cell that fails throws a FormatException naming the table, row, id and
 * column.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace ClientCore
{
    /// <summary>
    /// Reads a table text: tab-separated, the first line the column names, one row a line. Each
    /// Parse call takes the next cell of the current row, so the columns are read in the order of
    /// the row class's MapData. An array cell holds its items separated by '|'; an empty array
    /// cell is an empty array, an empty number cell is 0. In a string cell the two characters \n
    /// stand for a line break.
    /// </summary>
    public class TableSerializer : ISerializer
    {
        private const char CELL_SEPARATOR = '\t';
        private const char ITEM_SEPARATOR = '|';

        private readonly string m_TableName;
        private readonly string[] m_ColumnNames;
        private readonly List<string[]> m_Rows = new List<string[]>();
        private string[] m_Cells;
        /// <summary>
        /// Starts at -1 so the first NextRow lands on data row 0.
        /// </summary>
        private int m_RowIndex = -1;
        private int m_Column;
        /// <summary>
        /// Set only through SetCurrentID and cleared to 0 by each NextRow; used only to put the
        /// row's id into error messages.
        /// </summary>
        private int m_CurrentID;

        public TableSerializer(string tableName, string text)
        {
            m_TableName = tableName;
            m_ColumnNames = new string[0];
            if (string.IsNullOrEmpty(text))
            {
                // Null or empty text leaves no header and no rows, so the first NextRow returns
                // false.
                return;
            }
            bool haveHeader = false;
            string[] lines = text.Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                // Splitting on newline and trimming a trailing carriage return reads LF and CRLF
                // files the same way.
                string line = lines[i].TrimEnd('\r');
                // Whitespace-only lines are skipped wherever they are, so a leading blank line
                // never becomes the header.
                if (line.Trim().Length == 0)
                {
                    continue;
                }
                string[] cells = line.Split(CELL_SEPARATOR);
                if (!haveHeader)
                {
                    for (int c = 0; c < cells.Length; c++)
                    {
                        // Only header names are trimmed. Data cells keep their spaces: number and
                        // bool parsing trims them later, but string cells keep them.
                        cells[c] = cells[c].Trim();
                    }
                    m_ColumnNames = cells;
                    haveHeader = true;
                }
                else
                {
                    m_Rows.Add(cells);
                }
            }
        }

        public string TableName
        {
            get { return m_TableName; }
        }

        public string[] ColumnNames
        {
            get { return m_ColumnNames; }
        }

        public int RowCount
        {
            get { return m_Rows.Count; }
        }

        /// <summary>
        /// How many cells of the current row have been read.
        /// </summary>
        public int ColumnsRead
        {
            get { return m_Column; }
        }

        /// <summary>
        /// Moves to the next data row; false after the last one.
        /// </summary>
        public bool NextRow()
        {
            m_RowIndex++;
            m_Column = 0;
            m_CurrentID = 0;
            if (m_RowIndex >= m_Rows.Count)
            {
                m_Cells = null;
                return false;
            }
            m_Cells = m_Rows[m_RowIndex];
            return true;
        }

        public void SetCurrentID(int id)
        {
            m_CurrentID = id;
        }

        public void Parse(ref int value)
        {
            value = ToInt(NextCell());
        }

        public void Parse(ref long value)
        {
            string cell = NextCell().Trim();
            long result = 0L;
            // An empty cell gives 0, and text such as 12a throws.
            if (cell.Length > 0 && !long.TryParse(cell, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
            {
                throw BadCell(cell, "a long");
            }
            value = result;
        }

        public void Parse(ref float value)
        {
            value = ToFloat(NextCell());
        }

        public void Parse(ref bool value)
        {
            string cell = NextCell().Trim();
            // Accepts empty, 0 or false in any letter case as false, and 1 or true as true; yes or
            // 2 throws.
            if (cell.Length == 0 || cell == "0" || string.Equals(cell, "false", StringComparison.OrdinalIgnoreCase))
            {
                value = false;
            }
            else if (cell == "1" || string.Equals(cell, "true", StringComparison.OrdinalIgnoreCase))
            {
                value = true;
            }
            else
            {
                throw BadCell(cell, "a bool");
            }
        }

        public void Parse(ref string value)
        {
            value = ToText(NextCell());
        }

        public void Parse(ref int[] value)
        {
            string[] items = SplitItems(NextCell());
            int[] result = new int[items.Length];
            for (int i = 0; i < items.Length; i++)
            {
                result[i] = ToInt(items[i]);
            }
            value = result;
        }

        public void Parse(ref float[] value)
        {
            string[] items = SplitItems(NextCell());
            float[] result = new float[items.Length];
            for (int i = 0; i < items.Length; i++)
            {
                result[i] = ToFloat(items[i]);
            }
            value = result;
        }

        public void Parse(ref string[] value)
        {
            string[] items = SplitItems(NextCell());
            // Items are not trimmed, so a cell of x| y gives a second item that starts with a
            // space.
            for (int i = 0; i < items.Length; i++)
            {
                items[i] = ToText(items[i]);
            }
            value = items;
        }

        /// <summary>
        /// A row shorter than the header reads its missing cells as empty.
        /// </summary>
        private string NextCell()
        {
            if (m_Cells == null)
            {
                throw new InvalidOperationException("Table " + m_TableName + ": no current row, call NextRow first");
            }
            // Reading past the row's last cell gives an empty string, which number parsing reads
            // as 0.
            string cell = m_Column < m_Cells.Length ? m_Cells[m_Column] : string.Empty;
            // Advances even past the row's end, so ColumnsRead counts Parse calls, not cells
            // present.
            m_Column++;
            return cell;
        }

        private static string[] SplitItems(string cell)
        {
            // A blank cell gives an empty array, but empty items between bars stay: 1||2 read as
            // ints gives 1, 0, 2.
            if (cell.Trim().Length == 0)
            {
                return new string[0];
            }
            return cell.Split(ITEM_SEPARATOR);
        }

        private int ToInt(string text)
        {
            string cell = text.Trim();
            if (cell.Length == 0)
            {
                return 0;
            }
            int result;
            if (!int.TryParse(cell, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
            {
                throw BadCell(cell, "an int");
            }
            return result;
        }

        private float ToFloat(string text)
        {
            string cell = text.Trim();
            if (cell.Length == 0)
            {
                return 0f;
            }
            float result;
            if (!float.TryParse(cell, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
            {
                throw BadCell(cell, "a float");
            }
            return result;
        }

        private static string ToText(string cell)
        {
            // Only the two-character sequence backslash-n is converted; other backslashes are left
            // as written.
            return cell.Replace("\\n", "\n");
        }

        private FormatException BadCell(string cell, string what)
        {
            // NextCell has already advanced m_Column, so minus one is the failing cell. A bad
            // third cell gives column 2, named from the header, or as #3 if the header is shorter.
            int column = m_Column - 1;
            string name = column < m_ColumnNames.Length ? m_ColumnNames[column] : "#" + (column + 1);
            // Row numbers count data rows from 1, leaving the header out.
            return new FormatException("Table " + m_TableName + ", row " + (m_RowIndex + 1) + " (id " + m_CurrentID + "), column " + name + ": '" + cell + "' is not " + what);
        }
    }
}
