/*
 * Reads delimited text records from a stream, one per line, and turns each into an Entry.
 * NextEntry pulls lines through GetNextLine, skips blank ones, hands lines starting with Tag to
 * OnTagProcess, and splits the rest with SplitLine. It checks the value count against the names
 * set by SetFields. Subclasses change reading, entry type, decoding and tag handling by overriding
 * GetNextLine, CreateNewEntry, DecodeFieldValue and OnTagProcess. Delimiter and QuotationMark
 * together define the compiled regex used for lines that contain a quote mark, and Dispose
 * releases the reader.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace Ralnotro.FileParser {
    public class SimpleFileParser : System.IDisposable {
        #region Constructors
        public SimpleFileParser( string path )
            : this( path, Encoding.UTF8 ) {
        }

        public SimpleFileParser( string path, Encoding encoding )
            : this( new FileStream( path, FileMode.Open, FileAccess.Read, FileShare.Read ), encoding ) {
        }

        /// <summary>
        /// Path constructors open the file with FileShare.Read, so other processes may read it but
        /// not write to it while it is parsed.
        /// </summary>
        public SimpleFileParser( string path, string delimeter, string tag )
            : this( new FileStream( path, FileMode.Open, FileAccess.Read, FileShare.Read ), Encoding.UTF8, delimeter, tag ) {
        }

        public SimpleFileParser( Stream stream )
            : this( stream, Encoding.UTF8 ) {
        }

        public SimpleFileParser( Stream stream, Encoding encoding )
            : this( stream, encoding, ",", "#" ) {
        }

        public SimpleFileParser( Stream stream, Encoding encoding, string delimeter, string tag ) {
            if ( !stream.CanRead ) {
                throw new System.NotSupportedException( "The stream does not support reading. " );
            }

            this._streamReader = new StreamReader( stream, encoding );
            this.BaseStream = stream;
            // The quote mark is set before Delimiter because the Delimiter setter builds
            // FieldSplitPattern from both values.
            this._quotationMark = "\"";
            this.FieldNames = new List<string>();
            this.Delimiter = delimeter;
            this.Tag = tag;
        }
        #endregion
        #region Properties

        /// <summary>
        /// When true, lines with fewer values than fields are accepted and padded with nulls
        /// instead of being skipped or rejected.
        /// </summary>
        public bool AllowMissingField { get; set; }

        public Stream BaseStream { get; protected set; }

        public bool CaseSensitive {
            get { return _caseSensitive; }
            set {
                // Allowed only while no field names are mapped; a change replaces the mapping with
                // an empty dictionary using the matching comparer. SetFields also reads this flag,
                // so set it first.
                if ( this._fieldMappings != null && this._fieldMappings.Count > 0 ) {
                    throw new System.InvalidOperationException( "Property 'CaseSensitive' can only be set before fields have been initialized. Set this property before 'SetFields' or 'NextEntry' method is called." );
                }

                if ( this._caseSensitive != value ) {
                    this._caseSensitive = value;
                    this.InitFieldMappings();
                }
            }
        }

        private bool _caseSensitive = true;
        private string[] _delimeters;
        private string _delimiter;
        private readonly List<string> _errorLines = new List<string>();
        /// <summary>
        /// The template has four alternatives: an unquoted run ending at the delimiter or end of
        /// line, a quoted value with doubled quotes inside, an empty field before a delimiter, or
        /// an empty field at the end of a line that ends with the delimiter.
        /// {0} and {1} are inserted raw into a character class, so multi-character or regex-special
        /// delimiters change the pattern's meaning.
        /// </summary>
        private string _fieldSplitPatternTemplate = "((?<field>[^{0}{1}]+)({0}|$))|({1}(?<field>([^{1}]|{1}{1})*?){1}({0}|$))|(?<field>){0}|(?<field>)(?<={0})$";
        private Dictionary<string, int> _fieldMappings;

        /// <summary>
        /// ExplicitCapture leaves only the named 'field' group capturing; IgnoreCase matters only
        /// when the delimiter or quote mark is a letter.
        /// </summary>
        private RegexOptions _options = RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.Compiled;
        private string _quotationMark;
        private readonly StreamReader _streamReader;

        private bool _autoDecoding = true;

        public string Delimiter {
            get {
                return _delimiter;
            }
            set {
                this._delimiter = value;
                this._delimeters = new string[] { value };
                ResetFieldSplitPattern();
            }
        }

        public bool EnableAutoDecode {
            get {
                return _autoDecoding;
            }
            set { _autoDecoding = value; }
        }

        /// <summary>
        /// Filled only when both SkipErrorEntry and RecordErrorLine are true; the parser only adds
        /// to it.
        /// </summary>
        public List<string> ErrorLines {
            get {
                return this._errorLines;
            }
        }

        public Dictionary<string, int> FieldMappings {
            get {
                // Created empty on first read, so it is never null. An empty map turns off the
                // field-count check and lets SplitLine return any number of values.
                if ( this._fieldMappings == null ) {
                    InitFieldMappings();
                }

                return this._fieldMappings;
            }
            private set {
                this._fieldMappings = value;
            }
        }

        public List<string> FieldNames { get; private set; }

        public bool KeepRawEntryString { get; set; }

        public string QuotationMark {
            get { return _quotationMark; }
            set {
                _quotationMark = value;
                ResetFieldSplitPattern();
            }
        }

        public bool RecordErrorLine { get; set; }

        public bool SkipErrorEntry { get; set; }

        public string Tag { get; set; }

        /// <summary>
        /// Counts lines returned by GetNextLine and, in CsvFileParser, header lines. It is
        /// incremented after each read, so the first line is 1.
        /// </summary>
        protected int CurrentLineNumber { get; set; }

        protected string[] Delimeters {
            get {
                return this._delimeters;
            }
        }

        protected Regex FieldSplitPattern { get; set; }

        protected StreamReader StreamReader {
            get {
                return this._streamReader;
            }
        }

        #endregion
        #region Methods

        public virtual Entry CreateNewEntry() {
            return new Entry();
        }

        public virtual Entry NextEntry() {
            if ( this.StreamReader.EndOfStream ) {
                return null;
            }

            do {
                var line = this.GetNextLine();
                CurrentLineNumber++;

                if ( string.IsNullOrEmpty( line ) || line.Trim().Length == 0 ) {
                    continue;
                }

                // Tag lines never become entries; OnTagProcess may use them, as W3CLogFileParser
                // does to reset the field names.
                if ( this.IsTagLine( line ) ) {
                    this.OnTagProcess( line );
                    continue;
                }

                var entry = this.CreateNewEntry();
                entry.FieldMappings = this.FieldMappings;
                // This count caps how many values SplitLine returns, so a mismatch below means too
                // few values.
                var fieldCount = this.FieldMappings.Count;
                var values = this.SplitLine( line, fieldCount );

                if ( fieldCount != 0 && values.Length != fieldCount && !AllowMissingField ) {
                    if ( SkipErrorEntry ) {
                        if ( RecordErrorLine ) {
                            ErrorLines.Add( line );
                        }

                        continue;
                    } else {
                        throw new MalformedLineException( CurrentLineNumber, line, "field count doest not match. Either set SkipErrorEntry=true or AllowMissingField=true to skip this error.", null );
                    }
                }

                if ( KeepRawEntryString ) {
                    entry.RawEntryString = line;
                }

                entry.FieldValues.AddRange( values );

                // Example: fields a,b,c and line '1,2' give values 1 and 2; num is 3 - 2 = 1, so
                // one null is appended to make three.
                if ( AllowMissingField ) {
                    var num = fieldCount - values.Length;

                    for ( var j = 0; j < num; j++ ) {
                        entry.FieldValues.Add( null );
                    }
                }

                // Called last so subclasses see all values, including padded nulls.
                entry.InvalidateCachedProperties();
                return entry;
            }
            while ( !this.StreamReader.EndOfStream );

            // Reached when the remaining lines were blank lines, tag lines or skipped error lines.
            return null;
        }

        public void Dispose() {
            // Passes false, meaning not from a finalizer, so the StreamReader is disposed, and the
            // underlying stream with it.
            this.Dispose( false );
            System.GC.SuppressFinalize( this );
        }

        public void SetFields( params string[] fields ) {
            if ( fields == null ) {
                throw new System.ArgumentNullException( "fields" );
            }

            var fieldNames = new List<string>( fields );
            var mappings = new Dictionary<string, int>( this.CaseSensitive ? null : System.StringComparer.CurrentCultureIgnoreCase );

            for ( var i = 0; i < fields.Length; i++ ) {
                // A repeated name keeps its last index, so the map can have fewer entries than
                // FieldNames. Example: a,b,a maps a to 2 and b to 1, giving a field count of 2.
                // The null comparer chosen above means the default case-sensitive one.
                mappings[fields[i]] = i;
            }

            this.FieldMappings = mappings;
            this.FieldNames = fieldNames;
        }

        protected virtual string DecodeFieldValue( string value ) {
            if ( !EnableAutoDecode ) {
                return value;
            }

            // Turns each doubled quote mark into one, in quoted and unquoted values alike.
            // Example: the captured text He said ""hi"" becomes He said "hi".
            return value.Replace( this.QuotationMark + this.QuotationMark, this.QuotationMark );
        }

        protected virtual void Dispose( bool callFromFinalizer ) {
            if ( !callFromFinalizer ) {
                this.StreamReader.Dispose();
            }
        }

        protected virtual string GetNextLine() {
            if ( this.StreamReader.EndOfStream ) {
                return null;
            }

            // ReadLine drops the line terminator; CsvFileParser overrides this method to join
            // lines inside quoted fields.
            return this.StreamReader.ReadLine();
        }

        protected virtual bool IsTagLine( string tagLine ) {
            // With the default '#' tag, any line beginning with '#' counts as a tag line.
            return tagLine.StartsWith( this.Tag );
        }

        protected virtual void OnTagProcess( string line ) {
        }

        protected virtual string[] SplitLine( string line, int count ) {
            // The regex keeps a delimiter inside a quoted field as part of the value; lines
            // without a quote mark use plain string.Split.
            if ( line.IndexOf( this.QuotationMark, System.StringComparison.Ordinal ) > -1 ) {
                var splitValues = new List<string>();
                var fieldNum = 0;
                var matches = this.FieldSplitPattern.Matches( line );

                foreach ( Match m in matches ) {
                    if ( m.Groups["field"] != null ) {
                        var value = this.DecodeFieldValue( m.Groups["field"].Value );

                        // Once count values exist, each further match is joined to the last value
                        // with the delimiter. Example: count 2 and line '"a",b,c' give a, b, then
                        // c joined on as 'b,c'.
                        if ( count == 0 || fieldNum != count ) {
                            fieldNum++;
                            splitValues.Add( value );
                        } else {
                            splitValues[fieldNum - 1] = splitValues[fieldNum - 1] + this.Delimiter + value;
                        }
                    } else if ( this.AllowMissingField ) {
                        if ( count == 0 || fieldNum != count ) {
                            fieldNum++;
                            splitValues.Add( string.Empty );
                        } else {
                            splitValues[fieldNum - 1] = splitValues[fieldNum - 1] + this.Delimiter;
                        }
                    }
                }

                return splitValues.ToArray();
            } else if ( count != 0 ) {
                // Split with a count leaves the rest in the last value: '1,2,3' with count 2 gives
                // '1' and '2,3'.
                return System.Array.ConvertAll( line.Split( this.Delimeters, count, System.StringSplitOptions.None ), this.DecodeFieldValue );
            } else {
                return System.Array.ConvertAll( line.Split( this.Delimeters, System.StringSplitOptions.None ), this.DecodeFieldValue );
            }
        }

        protected void ResetFieldSplitPattern() {
            // Each change to Delimiter or QuotationMark compiles a new regex from the template.
            this.FieldSplitPattern = new Regex( string.Format( _fieldSplitPatternTemplate, this.Delimiter, this.QuotationMark ), _options );
        }

        private void InitFieldMappings() {
            if ( CaseSensitive ) {
                _fieldMappings = new Dictionary<string, int>();
            } else {
                _fieldMappings = new Dictionary<string, int>( System.StringComparer.CurrentCultureIgnoreCase );
            }
        }
        #endregion
    }
}
