/*
 * Exception for a line that cannot be parsed, carrying its line number and text. The shorter
 * constructors chain down to the four-argument one and build the message from the template when
 * none is given. The serialization constructor and GetObjectData use the keys "Line" and
 * "LineNumber", which must match each other.
 */
using System;
using System.Runtime.Serialization;

namespace Ralnotro.FileParser {
    [Serializable]
    public class MalformedLineException : Exception {
        #region Constructors and Destructors

        public MalformedLineException() {
        }

        public MalformedLineException( int lineNumber, string line )
            : this( lineNumber, line, null ) {
        }

        public MalformedLineException( int lineNumber, string line, Exception inner )
            : this( lineNumber, line, string.Format( ErrorMessageTemplate, lineNumber, line ), inner ) {
        }

        public MalformedLineException( int lineNumber, string line, string message, Exception inner )
            : base( message, inner ) {
            this.LineNumber = lineNumber;
            this.Line = line;
        }

        protected MalformedLineException( SerializationInfo info, StreamingContext context )
            : base( info, context ) {
            if ( info != null ) {
                this.Line = info.GetString( "Line" );
                this.LineNumber = info.GetInt32( "LineNumber" );
            }
        }
        #endregion
        #region Public Properties

        public string Line { get; set; }

        public int LineNumber { get; set; }
        #endregion
        #region Constants

        private const string ErrorMessageTemplate = "Error when parsing line {0}: \"{1}\".";
        #endregion
        #region Public Methods and Operators

        public override void GetObjectData( SerializationInfo info, StreamingContext context ) {
            base.GetObjectData( info, context );
            if ( info != null ) {
                info.AddValue( "Line", this.Line );
                info.AddValue( "LineNumber", this.LineNumber );
            }
        }
        #endregion
    }
}
