/*
 * Parses W3C extended log files: space-delimited fields, '#' directive lines, and field names
 * taken from each '#Fields: ' directive. A directive found mid-file switches the mapping for the
 * lines after it. Entries are created as W3CLogEntry.
 */
using System.IO;
using System.Text;

namespace Ralnotro.FileParser {
    public class W3CLogFileParser : SimpleFileParser {
        #region Constructors

        public W3CLogFileParser( string path )
            : base( path, " ", "#" ) {
        }

        public W3CLogFileParser( string path, Encoding encoding )
            : base( new FileStream( path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite ), encoding, " ", "#" ) {
        }

        public W3CLogFileParser( Stream stream )
            : this( stream, Encoding.UTF8 ) {
        }

        public W3CLogFileParser( Stream stream, Encoding encoding )
            : base( stream, encoding, " ", "#" ) {
        }
        #endregion

        #region Methods

        public override Entry CreateNewEntry() {
            return new W3CLogEntry();
        }

        protected override string DecodeFieldValue( string value ) {
            if ( !this.EnableAutoDecode ) {
                return value;
            }

            // Every '+' becomes a space, including those in query strings, after doubled quote
            // marks are collapsed.
            return base.DecodeFieldValue( value ).Replace( "+", " " );
        }

        protected override void OnTagProcess( string log ) {
            if ( log.StartsWith( "#Fields: " ) ) {
                // 9 is the length of '#Fields: '; other directives are ignored.
                this.ResetHeader( log.Substring( 9 ) );
            }
        }

        private void ResetHeader( string header ) {
            // A trailing space on the directive yields an empty last field name.
            var splitValues = header.Split( this.Delimeters, System.StringSplitOptions.None );
            this.SetFields( splitValues );
        }
        #endregion
    }
}
