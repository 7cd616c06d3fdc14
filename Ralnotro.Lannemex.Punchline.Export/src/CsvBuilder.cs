/*
 * Writes CSV files from one or more IResultBuilder instances. BuildCsv asks each builder for an
 * ExportQueryResult in list order, then writes a header line from its FieldInfos and one line per
 * DataRow, all into a single file. Text builds up in a StringBuilder and is flushed to the
 * StreamWriter in batches. The static row helpers quote each non-empty cell and double embedded
 * quotes, and the WriteLine overloads let callers use them directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.IO;

using Ralnotro.Lannemex.Punchline.Metadata;

namespace Ralnotro.Lannemex.Punchline.Export
{

    public class CsvBuilder:FileBuilder
    {
        protected const string _separateChar = ",";
        protected const string _quotationMarks = "\"";
        private const string _doubleQuotationMarks = "\"\"";
        protected const string _equalitySign = "";
        /// <summary>
        /// Written only for cells that are null references. Database NULLs arrive as DBNull, whose
        /// ToString is empty, so they become empty cells instead of this marker.
        /// </summary>
        protected const string _nullSignal = "--";
        private readonly List<IResultBuilder> _builders = new List<IResultBuilder>();
        /// <summary>
        /// Number of data rows buffered before a flush. Because the check is batch &gt; BatchSize,
        /// a value of 1000 flushes after every 1001 rows.
        /// </summary>
        private int _batchSize = 1000;

        public int BatchSize
        {
            get { return _batchSize; }
            set { _batchSize = value; }
        }
        /// <summary>
        /// 这些ResultBuilder一定是有顺序依赖的。
        /// </summary>
        public List<IResultBuilder> Builders
        {
            get { return _builders; }
        }

        /// <summary>
        /// Ignores null and any builder already in the list, compared with Contains, so adding the
        /// same instance twice keeps one entry.
        /// </summary>
        public void AddBuilder(IResultBuilder builder)
        {
            if (builder != null && !_builders.Contains(builder))
            {
                _builders.Add(builder);
            }
        }

        public void AddBuilders(IEnumerable<IResultBuilder> builders)
        {
            if (builders != null)
            {
                foreach (var builder in builders)
                {
                    if (!_builders.Contains(builder))
                    {
                        _builders.Add(builder);
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the whole list and keeps the given order, including duplicates, unlike the Add
        /// methods.
        /// </summary>
        public void SetBuilders(IEnumerable<IResultBuilder> builders)
        {
            _builders.Clear();
            if (builders != null)
            {
                _builders.AddRange(builders);
            }
        }

        public void ClearBuilders()
        {
            _builders.Clear();
        }

        public void BuildCsv(string fullFileName)
        {
            // With CreateNew, opening fails with an IOException when the file already exists, so
            // an existing export is never overwritten.
            using (FileStream fs = new FileStream(fullFileName, FileMode.CreateNew, FileAccess.Write))
            {
                using (StreamWriter sw = new StreamWriter(fs, Encoding.Default))
                {
                    StringBuilder sb = new StringBuilder();
                    int batch = 0;
                    ExportQueryResult result;
                    foreach (var builder in _builders)
                    {
                        result = builder.Build();
                        // Header cells are display names written unquoted, each followed by a
                        // comma, so the header line ends with a separator.
                        foreach (FieldInfo fInfo in result.FieldInfos)//构建列头
                        {
                            sb.AppendFormat("{0},", fInfo.DisplayName);
                        }
                        sb.AppendLine();
                        foreach (DataRow row in result.DataTable.Rows)
                        {
                            sb.AppendLine(BuildRowString(row.ItemArray.ToList(),_separateChar));
                            batch++;
                            if (batch > BatchSize)
                            {
                                sw.Write(sb.ToString());
                                sb.Clear();
                                batch = 0;
                            }
                        }
                    }
                    // Writes whatever the last partial batch left, plus a final line break.
                    sw.WriteLine(sb.ToString());
                    sb.Clear();
                    sw.Close();
                }
                
            }
        }

        public static void WriteLine(FileStream stream, List<object> row,string delimiter)
        {

            // Disposing this writer also closes the passed stream, so each call writes one line
            // and the stream cannot be written again afterward.
            using (var sw = new StreamWriter(stream))
            {
                sw.WriteLine(BuildRowString(row,delimiter));
            }
        }
        public static void WriteLine(StreamWriter sw, List<object> row,string delimiter)
        {
           sw.WriteLine(BuildRowString(row,delimiter));
        }
        protected static string BuildRowString(List<object> row,string delimiter = ",")
        {
            var sb = new StringBuilder();
            foreach (object cell in row)
            {
                string cellValue = cell != null ? cell.ToString() : CsvBuilder._nullSignal;
                string cellString = GetFormatedCellString(cellValue);
                sb.Append(cellString);
                sb.Append(delimiter);
            }
            string result = sb.ToString();
            return result;
        }
        /// <summary>
        /// Empty input returns an empty, unquoted string. Otherwise quotes are doubled and the
        /// value is wrapped, so a"b becomes "a""b", preceded by _equalitySign.
        /// </summary>
        public static string GetFormatedCellString(string originalString)
        {
            if (string.IsNullOrEmpty(originalString))
            {
                return string.Empty;
            }
            else
            {
                var sb = new StringBuilder();
                if (originalString.Contains(_quotationMarks))
                {
                    originalString = originalString.Replace(_quotationMarks, _doubleQuotationMarks);
                }
                sb.Append(_equalitySign);
                sb.Append(_quotationMarks);
                sb.Append(originalString);
                sb.Append(_quotationMarks);
                string result = sb.ToString();
                return result;
            }
        }
    }
}
