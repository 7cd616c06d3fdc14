/*
 * Reads comma-delimited text with '#' tag lines through SimpleFileParser, adding a header row and
 * quoted fields that span line breaks. On the first NextEntry call with ContainHeaderLine true,
 * the first non-blank line is split into field names and passed to SetFields. After that, each
 * entry comes from the base NextEntry. GetNextLine joins physical lines until the quote marks
 * balance, so the base class splits one whole record at a time.
 */
using System.IO;
using System.Text;

namespace Ralnotro.FileParser {
    public class CsvFileParser : SimpleFileParser {
        #region Constructors
        public CsvFileParser( string path )
            : base( path, ",", "#" ) {
        }

        /// <summary>
        /// Unlike the path-only constructor, which uses the base path constructor with
        /// FileShare.Read, this one opens the file with FileShare.ReadWrite, so other processes may
        /// keep it open for writing.
        /// </summary>
        public CsvFileParser( string path, Encoding encoding )
            : base( new FileStream( path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite ), encoding, ",", "#" ) {
        }

        /// <summary>
        /// The stream constructors keep the base defaults, which are also ',' and '#'.
        /// </summary>
        public CsvFileParser( Stream stream )
            : base( stream ) {
        }

        public CsvFileParser( Stream stream, Encoding encoding )
            : base( stream, encoding ) {
        }
        #endregion
        #region Properties

        /// <summary>
        /// Checked on every NextEntry call until a header has been read, so turning it on after
        /// data lines were read makes the next non-blank line the header.
        /// </summary>
        public bool ContainHeaderLine {
            get {
                return this._containHeaderLine;
            }
            set {
                this._containHeaderLine = value;
            }
        }

        private bool _containHeaderLine = true;
        private bool _firstLineRead = false;
        #endregion
        #region Methods

        public override Entry NextEntry() {
            // The header is read straight from StreamReader, not through GetNextLine or IsTagLine.
            // A name with a line break inside quotes is not joined, and a leading '#' line is
            // taken as the header. Names are split on the delimiter only, so quote marks around a
            // name stay part of it.
            if ( this.ContainHeaderLine && !this._firstLineRead ) {
                while ( !this.StreamReader.EndOfStream ) {
                    var header = this.StreamReader.ReadLine();
                    CurrentLineNumber++;

                    if ( string.IsNullOrEmpty( header ) || header.Trim().Length == 0 ) {
                        continue;
                    }

                    var names = header.Split( this.Delimeters, System.StringSplitOptions.None );
                    this.SetFields( names );
                    this._firstLineRead = true;
                    break;
                }
            }

            // If the stream held only blank lines, this returns null because the reader is already
            // at its end.
            return base.NextEntry();
        }

        protected override string GetNextLine() {
            var line = base.GetNextLine();

            if ( !string.IsNullOrEmpty( line ) ) {
                do {
                    var matchTimes = 0;
                    var i = 0;

                    // Counts every quote mark in the joined text; a doubled quote adds two and
                    // keeps the parity. Example: 'a,"b' has one mark, so the next line 'c",d' is
                    // appended, giving two marks and ending the loop.
                    while ( ( i = line.IndexOf( this.QuotationMark, i, System.StringComparison.Ordinal ) ) > -1 ) {
                        i++;
                        matchTimes++;
                    }

                    if ( matchTimes % 2 == 1 ) {
                        var nextLine = base.GetNextLine();

                        // At end of input the unbalanced text is returned as it stands.
                        if ( nextLine == null ) {
                            break;
                        }

                        // The original line terminator becomes Environment.NewLine. The base
                        // NextEntry counts the joined record as one line in CurrentLineNumber.
                        line = line + System.Environment.NewLine + nextLine;
                    } else {
                        break;
                    }
                }
                while ( true );
            }

            return line;
        }
        #endregion
    }
}
