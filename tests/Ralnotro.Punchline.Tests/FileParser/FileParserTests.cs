/*
 * Writes small text files into a per-test temporary folder and reads them back through
 * CsvFileParser, SimpleFileParser and W3CLogFileParser. The tests check how each parser splits
 * lines into fields, skips comment and blank lines, and handles quotes, short lines and field
 * directives. Every read goes through ReadAll, which calls NextEntry until it returns null. Fields
 * are named either by the file's own header or by SetFields before the first read. xUnit builds a
 * new instance for each test, so each test gets its own folder, which Dispose removes with its
 * contents.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Ralnotro.FileParser;
using Xunit;

namespace Ralnotro.Punchline.Tests.FileParser
{
    public class FileParserTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "fileparser-" + Guid.NewGuid().ToString("N"));

        public FileParserTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        private string WriteFile(string text, Encoding encoding)
        {
            // A random name lets one test write several files into the folder without clashes.
            var path = Path.Combine(_folder, Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(path, text, encoding);
            return path;
        }

        private static List<Entry> ReadAll(SimpleFileParser parser)
        {
            var entries = new List<Entry>();
            Entry entry;
            while ((entry = parser.NextEntry()) != null)
            {
                entries.Add(entry);
            }
            return entries;
        }

        [Fact]
        public void CsvFileIsReadByHeaderNamesAsTheDownloadersReadIt()
        {
            // As the file downloaders open it: gb2312, comma, short rows allowed.
            var gb2312 = Encoding.GetEncoding("gb2312");
            // The file opens with an empty line and has a comment line, a quoted field spanning
            // two lines with a comma and doubled quotes inside, another blank line, and a row with
            // only two of the four fields.
            var path = WriteFile(
                "\r\nID,推广计划名称,创意标题,创意状态\r\n"
                + "# a comment line\r\n"
                + "11,计划A,\"第一行\r\n第二行, \"\"引号\"\"\",有效\r\n"
                + "\r\n"
                + "12,计划B\r\n", gb2312);

            List<Entry> entries;
            using (var parser = new CsvFileParser(path, gb2312) { Delimiter = ",", AllowMissingField = true })
            {
                entries = ReadAll(parser);
            }

            Assert.Equal(2, entries.Count);
            Assert.Equal("11", entries[0]["ID"]);
            Assert.Equal("计划A", entries[0]["推广计划名称"]);
            // Inside quotes, the line break and the comma stay part of the value, and each pair of
            // quotes becomes one quote character.
            Assert.Equal("第一行" + Environment.NewLine + "第二行, \"引号\"", entries[0]["创意标题"]);
            Assert.Equal("有效", entries[0]["创意状态"]);
            Assert.Equal("计划B", entries[1]["推广计划名称"]);
            // With AllowMissingField, the fields the short row lacks are null.
            Assert.Null(entries[1]["创意状态"]);
        }

        [Fact]
        public void SimpleFileSplitsOnItsDelimiterAndSkipsTagAndBlankLines()
        {
            var path = WriteFile("#note\n1\t2\t3\n\n4\t5\t6\t7\n\"8\"\t9\t\n", Encoding.UTF8);

            List<Entry> entries;
            using (var parser = new SimpleFileParser(path, "\t", "#"))
            {
                parser.SetFields("a", "b", "c");
                entries = ReadAll(parser);
            }

            // Three entries: the comment line and the blank line yield none.
            Assert.Equal(3, entries.Count);
            Assert.Equal(new[] { "1", "2", "3" }, entries[0].FieldValues);
            // Extra delimiters stay in the last field.
            Assert.Equal("6\t7", entries[1]["c"]);
            // A quoted line ending with the delimiter has an empty last field.
            Assert.Equal(new[] { "8", "9", "" }, entries[2].FieldValues);
        }

        [Fact]
        public void MalformedLineThrowsOrIsSkippedOrPadded()
        {
            // The line "4,5" has two values for three fields; the single-argument constructor
            // splits these lines on commas.
            var path = WriteFile("#note\n1,2,3\n\n4,5\n6,7,8\n", Encoding.UTF8);

            // Default: the short line stops the read, naming its record number and text.
            using (var parser = new SimpleFileParser(path))
            {
                parser.SetFields("a", "b", "c");
                // The first entry, 1,2,3, reads normally; the error comes only on the second call.
                Assert.NotNull(parser.NextEntry());
                var ex = Assert.Throws<MalformedLineException>(() => parser.NextEntry());
                Assert.Equal(4, ex.LineNumber);
                Assert.Equal("4,5", ex.Line);
            }

            // SkipErrorEntry drops it, and RecordErrorLine keeps its text.
            using (var parser = new SimpleFileParser(path) { SkipErrorEntry = true, RecordErrorLine = true })
            {
                parser.SetFields("a", "b", "c");
                var entries = ReadAll(parser);
                Assert.Equal(new[] { "1", "6" }, entries.ConvertAll(e => e["a"]));
                // ErrorLines holds the raw text of each dropped line.
                Assert.Equal(new[] { "4,5" }, parser.ErrorLines);
            }

            // SkipErrorEntry alone drops it without recording.
            using (var parser = new SimpleFileParser(path) { SkipErrorEntry = true })
            {
                parser.SetFields("a", "b", "c");
                Assert.Equal(2, ReadAll(parser).Count);
                Assert.Empty(parser.ErrorLines);
            }

            // AllowMissingField keeps it, padded with null.
            using (var parser = new SimpleFileParser(path) { AllowMissingField = true })
            {
                parser.SetFields("a", "b", "c");
                var entries = ReadAll(parser);
                Assert.Equal(3, entries.Count);
                // The padded entry is the second one, between 1,2,3 and 6,7,8.
                Assert.Equal(new[] { "4", "5", null }, entries[1].FieldValues);
            }
        }

        [Fact]
        public void W3CLogMapsFieldsFromEachFieldsDirective()
        {
            // The first directive lists nine fields for the first data line; the second lists only
            // time and client address, so the line after it is mapped to those two; the #Software
            // and #Version lines produce no entry.
            var path = WriteFile(
                "#Software: test server\n"
                + "#Version: 1.0\n"
                + "#Fields: date time c-ip cs-method cs-uri-stem cs-uri-query cs(User-Agent) cs(Referer) sc-status\n"
                + "2024-01-02 03:04:05 192.168.1.2 GET /ad/click.aspx id=42&kw=shoes&flag Mozilla/5.0+(X11;+Linux+x86_64) http://x.com/ 200\n"
                + "#Fields: time c-ip\n"
                + "06:07:08 10.0.0.9\n", Encoding.UTF8);

            // Read from its path and from a stream alike; the second part has no cs-uri-query.
            foreach (var open in new Func<SimpleFileParser>[] { () => new W3CLogFileParser(path), () => new W3CLogFileParser(File.OpenRead(path)) })
            {
                List<Entry> entries;
                using (var parser = open())
                {
                    entries = ReadAll(parser);
                }

                Assert.Equal(2, entries.Count);
                var first = Assert.IsType<W3CLogEntry>(entries[0]);
                Assert.Equal("2024-01-02", first.Date);
                Assert.Equal("03:04:05", first.Time);
                Assert.Equal("192.168.1.2", first.ClientIPAddress);
                Assert.Equal("/ad/click.aspx", first.UriResource);
                // The '+' signs in the logged user agent come back as spaces.
                Assert.Equal("Mozilla/5.0 (X11; Linux x86_64)", first.UserAgent);
                Assert.Equal("http://x.com/", first.Referrer);
                Assert.Equal("42", first.QueryString["id"]);
                Assert.Equal("shoes", first.QueryString["kw"]);
                // A query key without '=' maps to an empty string.
                Assert.Equal(string.Empty, first.QueryString["flag"]);

                var second = (W3CLogEntry)entries[1];
                Assert.Equal("06:07:08", second.Time);
                Assert.Equal("10.0.0.9", second.ClientIPAddress);
                // With no cs-uri-query field, the query string dictionary is empty rather than
                // null.
                Assert.Empty(second.QueryString);
            }
        }
    }
}
