/*
 * Holds one parsed record as a list of string values with an optional name-to-index map, so values
 * can be read by position or by field name. SimpleFileParser.NextEntry fills FieldValues, assigns
 * its own FieldMappings dictionary and then calls InvalidateCachedProperties so subclasses can
 * derive values from the fields.
 */
using System;
using System.Collections.Generic;

namespace Ralnotro.FileParser {
    public class Entry {
        #region Constructors

        public Entry() {
            this.FieldValues = new List<string>();
        }
        #endregion
        #region Public Properties

        public int FieldCount {
            get {
                return this.FieldValues.Count;
            }
        }

        /// <summary>
        /// SimpleFileParser assigns its own dictionary reference here. A later SetFields on the
        /// parser installs a new dictionary, so entries read earlier keep the old map.
        /// </summary>
        public Dictionary<string, int> FieldMappings { get; set; }

        public string RawEntryString { get; set; }
        #endregion
        #region Properties

        public List<string> FieldValues { get; private set; }
        #endregion

        #region Indexers

        public string this[int index] {
            get {
                return this.FieldValues[index];
            }
        }

        public string this[string fieldName] {
            get {
                if ( this.FieldMappings == null ) {
                    throw new InvalidOperationException( "'FieldMapping' property should be set when accessing field value using field name." );
                }

                if ( this.FieldMappings.ContainsKey( fieldName ) ) {
                    // A mapped index beyond the stored values makes the list indexer throw
                    // ArgumentOutOfRangeException.
                    var i = this.FieldMappings[fieldName];
                    return this[i];
                }

                throw new ArgumentOutOfRangeException( "fieldName", fieldName, "fieldName not found." );
            }
            set {
                if ( this.FieldMappings == null ) {
                    throw new InvalidOperationException( "'FieldMappings' property should be set when accessing field value using field name." );
                }

                if ( string.IsNullOrEmpty( fieldName ) ) {
                    throw new ArgumentException( "fieldName should not be null or empty." );
                }

                if ( !this.FieldMappings.ContainsKey( fieldName ) ) {
                    throw new ArgumentOutOfRangeException( "fieldName", fieldName, "fieldName not found." );
                }

                var i = this.FieldMappings[fieldName];
                // Pads with nulls up to the mapped index. Example: index 2 with one stored value
                // gives 2 + 1 - 1 = 2 nulls, then slot 2 is set.
                var missingFieldCnt = i + 1 - this.FieldValues.Count;

                if ( missingFieldCnt > 0 ) {
                    for ( var j = 0; j < missingFieldCnt; j++ ) {
                        this.FieldValues.Add( null );
                    }
                }

                this.FieldValues[i] = value;
            }
        }
        #endregion
        #region Public Methods and Operators

        /// <summary>
        /// Empty hook, called by the parser after the values are filled; subclasses override it to
        /// rebuild state derived from the fields.
        /// </summary>
        public virtual void InvalidateCachedProperties() {
        }
        #endregion
    }
}
