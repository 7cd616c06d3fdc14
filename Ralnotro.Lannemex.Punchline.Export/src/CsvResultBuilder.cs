/*
 * Base for result builders that also carries instance CSV formatting helpers. Subclasses implement
 * Build to return query results, while BuildRowString, BuildColumnHeaders and
 * GetFormatedCellString turn values into quoted, comma-terminated CSV text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ralnotro.Lannemex.Punchline.Metadata;

namespace Ralnotro.Lannemex.Punchline.Export
{
    public abstract class CsvResultBuilder : IResultBuilder
    {
        protected const string _separateChar = ",";
        protected const string _quotationMarks = "\"";
        private const string _doubleQuotationMarks = "\"\"";
        protected const string _equalitySign = "";
        protected const string _nullSignal = "--";
        public abstract ExportQueryResult Build();

        /// <summary>
        /// 构建行的字符串
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        protected string BuildRowString(List<object> row)
        {
            var sb = new StringBuilder();
            foreach (object cell in row)
            {
                string cellValue = cell != null ? cell.ToString() : _nullSignal;
                string cellString = GetFormatedCellString(cellValue);
                sb.Append(cellString);
                sb.Append(_separateChar);
            }
            string result = sb.ToString();
            return result;
        }

        /// <summary>
        /// 生成该字符串在csv中表示应有的正确格式
        /// </summary>
        /// <param name="originalString">该cell的原始值</param>
        /// <returns></returns>
        protected string GetFormatedCellString(string originalString)
        {
            var sb = new StringBuilder();
            if(originalString.Contains(_quotationMarks))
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
        /// <summary>
        /// Column names go through the same quoting as data cells, so a quote inside a name is
        /// doubled.
        /// </summary>
        protected string BuildColumnHeaders(List<string> columns)
        {
            var sb = new StringBuilder();
            foreach (var column in columns)
            {
                string cellString = GetFormatedCellString(column);
                sb.Append(cellString);
                sb.Append(_separateChar);
            }
            string result = sb.ToString();
            return result;
        }
    }
}
