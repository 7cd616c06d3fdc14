/*
 * An Entry with its query string split into a NameValueCollection; subclasses call
 * ParseQueryString with the raw text.
 */
using System.Collections.Specialized;

namespace Ralnotro.FileParser {
    public class WebLogEntry : Entry {
        #region Constructors

        public WebLogEntry() {
            this.InvalidParameterValue = "-";
        }
        #endregion
        #region Public Properties

        public NameValueCollection QueryString {
            get {
                return this._queryString;
            }
            set {
                this._queryString = value;
            }
        }
        #endregion
        #region Properties

        protected string InvalidParameterValue { get; set; }
        #endregion
        #region Fields

        private NameValueCollection _queryString = new NameValueCollection();
        #endregion
        #region Methods

        protected void ParseQueryString( string queryString ) {
            if ( string.IsNullOrEmpty( queryString ) ) {
                return;
            }

            var rst = new NameValueCollection();
            // Values are not URL-decoded. Example: 'a=1&b&c=2=3' gives a=1, b empty and c empty,
            // because only a pair with exactly one '=' keeps its value. A repeated key adds
            // another value under the same name.
            var parameters = queryString.Split( new char[] { '&' } );

            foreach ( var parameter in parameters ) {
                var kvp = parameter.Split( new char[] { '=' } );
                var key = kvp[0];
                var value = kvp.Length == 2 ? kvp[1] : string.Empty;
                rst.Add( key, value );
            }

            // The collection is replaced, not merged, so earlier parameters are dropped.
            this.QueryString = rst;
            return;
        }
        #endregion
    }
}
