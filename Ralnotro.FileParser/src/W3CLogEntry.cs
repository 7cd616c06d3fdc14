/*
 * Exposes named fields of a W3C extended log record as string properties. Each property reads or
 * writes through the Entry name indexer, so it works only when the parser has mapped that name
 * from a #Fields line; an unmapped name throws ArgumentOutOfRangeException. The cs-uri-query value
 * is also parsed into the inherited QueryString, both when the parser finishes an entry and when
 * UriQueryString is set.
 */
namespace Ralnotro.FileParser {
    public class W3CLogEntry : WebLogEntry {
        #region Constructors
        #endregion
        #region Fields

        /// <summary>
        /// These strings must match the #Fields names exactly while the parser's CaseSensitive is
        /// true, its default.
        /// </summary>
        public const string FieldNameClientIPAddress = "c-ip";
        public const string FieldNameComputerName = "s-computername";
        public const string FieldNameCookie = "cs(Cookie)";
        public const string FieldNameDate = "date";
        public const string FieldNameHostName = "cs-host";
        public const string FieldNameMethod = "cs-method";
        public const string FieldNameProtocolStatus = "sc-status";
        public const string FieldNameProtocolSubStatus = "sc-substatus";
        public const string FieldNameProtocolVersion = "cs-version";
        public const string FieldNameReceiveBytes = "cs-bytes";
        public const string FieldNameReferrer = "cs(Referer)";
        public const string FieldNameSendBytes = "sc-bytes";
        public const string FieldNameServerIPAddress = "s-ip";
        public const string FieldNameServerPort = "s-port";
        public const string FieldNameSiteName = "s-sitename";
        public const string FieldNameTime = "time";
        public const string FieldNameTimeTaken = "time-taken";
        public const string FieldNameUriQueryString = "cs-uri-query";
        public const string FieldNameUriResource = "cs-uri-stem";
        public const string FieldNameUserAgent = "cs(User-Agent)";
        public const string FieldNameUserName = "cs-username";
        public const string FieldNameWin32Status = "sc-win32-status";
        #endregion

        #region Public Properties

        /// <summary>
        /// Values come back as the raw field text; with auto-decoding on, W3CLogFileParser has
        /// already turned '+' into spaces.
        /// </summary>
        public string ClientIPAddress {
            get {
                return this[FieldNameClientIPAddress];
            }
            set {
                this[FieldNameClientIPAddress] = value;
            }
        }

        public string Cookie {
            get {
                return this[FieldNameCookie];
            }
            set {
                this[FieldNameCookie] = value;
            }
        }

        /// <summary>
        /// Date and time stay separate strings; nothing here parses or combines them.
        /// </summary>
        public string Date {
            get {
                return this[FieldNameDate];
            }
            set {
                this[FieldNameDate] = value;
            }
        }

        public string Referrer {
            get {
                return this[FieldNameReferrer];
            }
            set {
                this[FieldNameReferrer] = value;
            }
        }

        public string Time {
            get {
                return this[FieldNameTime];
            }
            set {
                this[FieldNameTime] = value;
            }
        }

        public string UriQueryString {
            get {
                return this[FieldNameUriQueryString];
            }
            set {
                // Parsing runs before the value is stored. A null or empty value leaves the
                // previous QueryString in place, because ParseQueryString returns early on it.
                this.ParseQueryString( value );
                this[FieldNameUriQueryString] = value;
            }
        }

        public string UriResource {
            get {
                return this[FieldNameUriResource];
            }
            set {
                this[FieldNameUriResource] = value;
            }
        }

        public string UserAgent {
            get {
                return this[FieldNameUserAgent];
            }
            set {
                this[FieldNameUserAgent] = value;
            }
        }

        public string UserName {
            get {
                return this[FieldNameUserName];
            }
            set {
                this[FieldNameUserName] = value;
            }
        }
        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Runs after parsing. A log with no cs-uri-query field keeps an empty QueryString.
        /// </summary>
        public override void InvalidateCachedProperties() {
            // The check avoids the name indexer's ArgumentOutOfRangeException for logs whose
            // header has no cs-uri-query field.
            if ( this.FieldMappings.ContainsKey( FieldNameUriQueryString ) ) {
                this.ParseQueryString( this.UriQueryString );
            }
        }
        #endregion
    }
}
