/*
 * Keeps each table's rows in a file-order list and an id dictionary, both filled together by
 * LoadText so they hold the same rows. Load resolves the Resources text asset and passes its text
 * to LoadText. LoadText walks a TableSerializer row by row and lets a fresh T map its own cells.
 * Missing ids and indexes log a warning and give null rather than throwing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ClientCore
{
    /// <summary>
    /// The rows of one table, found by id or by their position in the file.
    /// </summary>
    public class Table<T> where T : TableInterface, new()
    {
        /// <summary>
        /// Path prefix inside Resources: a table named Piece loads from Tables/Piece.
        /// </summary>
        public const string TABLE_FOLDER = "Tables/";

        private readonly string m_Name;
        private readonly List<T> m_Rows = new List<T>();
        private readonly Dictionary<int, T> m_RowsByID = new Dictionary<int, T>();
        private string[] m_ColumnNames = new string[0];

        public Table(string name)
        {
            m_Name = name;
        }

        public string Name
        {
            get { return m_Name; }
        }

        public string[] ColumnNames
        {
            get { return m_ColumnNames; }
        }

        /// <summary>
        /// The row with this id, or null (with a warning) when there is none.
        /// </summary>
        public T this[int id]
        {
            get
            {
                T row;
                if (m_RowsByID.TryGetValue(id, out row))
                {
                    return row;
                }
                Debug.LogWarning("Table " + m_Name + " has no row id " + id);
                return null;
            }
        }

        public bool ContainsRow(int id)
        {
            return m_RowsByID.ContainsKey(id);
        }

        public int RowCount()
        {
            return m_Rows.Count;
        }

        /// <summary>
        /// Rows keep the order of the file.
        /// </summary>
        public T GetRowByIndex(int index)
        {
            if (index < 0 || index >= m_Rows.Count)
            {
                Debug.LogWarning("Table " + m_Name + " has no row at index " + index);
                return null;
            }
            return m_Rows[index];
        }

        /// <summary>
        /// Loads Resources "Tables/&lt;Name&gt;".
        /// </summary>
        public bool Load()
        {
            return Load(TABLE_FOLDER + m_Name);
        }

        public bool Load(string resourcePath)
        {
            TextAsset asset = Resources.Load<TextAsset>(resourcePath);
            if (asset == null)
            {
                // Clearing here means a failed reload leaves the table empty rather than holding
                // the old rows.
                Clear();
                Debug.LogError("Table " + m_Name + " not found at Resources/" + resourcePath);
                return false;
            }
            // The whole text goes to the serializer, which splits it into lines itself.
            LoadText(asset.text);
            return true;
        }

        /// <summary>
        /// Replaces the rows with those of a table text. A repeated id keeps its first row.
        /// </summary>
        public void LoadText(string text)
        {
            Clear();
            TableSerializer s = new TableSerializer(m_Name, text);
            m_ColumnNames = s.ColumnNames;
            bool columnsChecked = false;
            while (s.NextRow())
            {
                T row = new T();
                row.MapData(s);
                // Only the first row is compared, since one MapData reads every row. A header of 5
                // columns against a MapData that reads 4 gives one warning.
                if (!columnsChecked && s.ColumnsRead != m_ColumnNames.Length)
                {
                    Debug.LogWarning("Table " + m_Name + " has " + m_ColumnNames.Length + " columns, but " + typeof(T).Name + " reads " + s.ColumnsRead);
                }
                columnsChecked = true;
                int id = row.GetIndex();
                // A repeated id is logged and skipped before either collection is touched, so the
                // list and the dictionary stay in step.
                if (m_RowsByID.ContainsKey(id))
                {
                    Debug.LogError("Table " + m_Name + " repeats row id " + id);
                    continue;
                }
                m_RowsByID.Add(id, row);
                m_Rows.Add(row);
            }
        }

        public void Clear()
        {
            m_Rows.Clear();
            m_RowsByID.Clear();
            // Column names reset too, so ColumnNames never describes rows that are gone.
            m_ColumnNames = new string[0];
        }
    }
}
