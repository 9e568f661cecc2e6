using System.Collections.Generic;
using ClientCore;
using UnityEngine;

namespace LogUtil
{
    /// <summary>
    /// Keeps the records of this run, oldest first, and prints each one.
    /// </summary>
    public class LogManager : TSingleton<LogManager>
    {
        private const int MaxRecords = 500;
        private readonly List<string> m_records = new List<string>();

        private LogManager()
        {
        }

        public void LogRecord(string record)
        {
            if (m_records.Count >= MaxRecords)
            {
                m_records.RemoveAt(0);
            }
            m_records.Add(record);
            Debug.Log(record);
        }
    }
}
