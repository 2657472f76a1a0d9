using System;
using System.Collections.Generic;
using System.Linq;
using ValriVia;

namespace PelriDex
{
    internal class RanComLinesKeeper : IDisposable
    {
        readonly IRanCom _rancom;
        readonly object _lockObj = new object();
        readonly Dictionary<string, int>_openedLines = new Dictionary<string, int>();
        public RanComLinesKeeper(IRanCom rancom)
        {
            _rancom = rancom;
        }

        /// <summary>
        /// Opens a line only on the first request for a name; the lock stops two threads opening
        /// the same line twice.
        /// </summary>
        public int GetLineId(string name)
        {
            int result;
            lock (_lockObj)
            {
                if (!_openedLines.TryGetValue(name, out result))
                {
                    result = _rancom.OpenLine(name);
                    _openedLines[name] = result;
                }
            }
            return result;
        }

        public void Dispose()
        {
            // Reads the dictionary under the lock, so it may overlap GetLineId calls.
            lock (_lockObj)
            {
                foreach (var line in _openedLines.Values)
                {
                    _rancom.CloseLine(line);
                }
            }
        }

        public string GetLineName(int lineId)
        {
            // Reverse lookup by scanning the values under the lock; an unknown id gives a null key.
            string name;
            lock (_lockObj)
                name =_openedLines.FirstOrDefault(l => l.Value == lineId).Key;
            if (name == null) return "N/A";
            return name;
        }
    }
}
