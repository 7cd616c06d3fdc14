/*
 * Holds the metadata of one field: its names, data type, CLR type, sizing, order and key,
 * identity, nullability and read-only flags, plus its parent's name. The public setters are
 * internal, so only code in this assembly can fill these in. The virtual derived properties look
 * the field up by FieldName in the static tables of FieldMetadata, so a change to those shared
 * tables affects every instance at once.
 */
using System;
using System.Collections.Generic;

namespace Ralnotro.Lannemex.Punchline.Metadata
{
    public class FieldInfo
    {
        public static readonly List<string> BELONGED_NAMES = new List<string>() { "BelongedAccountKey", "BelongedCampaignKey", "BelongedCampaignID", "BelongedAdGroupKey", "BelongedAdGroupID" };
        /// <summary>
        /// These entries are consts declared further down, which the compiler inlines, so the list
        /// is complete even though it is initialised before them in text order.
        /// </summary>
        public static readonly List<string> SYSTEM_FIELDS = new List<string>() { SYSTEM_FIELD_KEY
                                                                    , SYSTEM_FIELD_ID
                                                                    , SYSTEM_FIELD_SYNCSTATUS
                                                                    , SYSTEM_FIELD_CREATEDDATE
                                                                    , SYSTEM_FIELD_MODIFIEDDATE
                                                                    , SYSTEM_FIELD_SYNCDATE
                                                                    , SYSTEM_FIELD_SYNCERRORCODE
                                                                    , SYSTEM_FIELD_CONFLICTSTATUS
                                                                    , SYSTEM_FIELD_SERVERCREATEDDATE
                                                                    , SYSTEM_FIELD_SERVERMODIFIEDDATE
            };
        public const string SYSTEM_FIELD_KEY = "Key";
        public const string SYSTEM_FIELD_ID = "ID";
        public const string SYSTEM_FIELD_SYNCSTATUS = "SyncStatus";
        public const string SYSTEM_FIELD_CREATEDDATE = "CreatedDate";
        public const string SYSTEM_FIELD_MODIFIEDDATE = "ModifiedDate";
        public const string SYSTEM_FIELD_SYNCDATE = "SyncDate";
        public const string SYSTEM_FIELD_SYNCERRORCODE = "SyncErrorCode";
        public const string SYSTEM_FIELD_CONFLICTSTATUS = "ConflictStatus";
        public const string SYSTEM_FIELD_SERVERCREATEDDATE = "ServerCreatedDate";
        public const string SYSTEM_FIELD_SERVERMODIFIEDDATE = "ServerModifiedDate";

        private string name;
        private string title;
        private string type;
        private Type clrtype;
        private int? precision;
        private int? scale;
        private int? length;
        private int? order;
        private bool isPrimaryKey;
        private bool isIdentity;
        private bool isNullable;
        private bool isReadOnly;
        private string parentName;

        /// <summary>
        /// FieldName is backed by name and Name by title; the lookups below use FieldName as the
        /// key and fall back to Name.
        /// </summary>
        public string FieldName { get => name; internal set => name = value; }
        public string Name { get => title; internal set => title = value; }
        public string DataType { get => type; internal set => type = value; }
        public Type CLRType { get => clrtype; internal set => clrtype = value; }
        public int? Precision { get => precision; internal set => precision = value; }
        public int? Scale { get => scale; internal set => scale = value; }
        public int? Length { get => length; internal set => length = value; }
        public int? Order { get => order; internal set => order = value; }
        public bool IsPrimaryKey { get => isPrimaryKey; internal set => isPrimaryKey = value; }
        public bool IsIdentity { get => isIdentity; internal set => isIdentity = value; }
        public bool IsNullable { get => isNullable; internal set => isNullable = value; }
        /// <summary>
        /// IsUpdatable reads this through the property, so a subclass override of IsReadOnly also
        /// changes IsUpdatable.
        /// </summary>
        public virtual bool IsReadOnly { get => isReadOnly; internal set => isReadOnly = value; }
        public string ParentName { get => parentName; internal set => parentName = value; }

        public virtual string DisplayName
        {
            get
            {
                // A FieldName found in FieldDisplayNames returns the mapped text, and any other
                // field returns Name.
                return FieldMetadata.FieldDisplayNames.ContainsKey(FieldName) ? FieldMetadata.FieldDisplayNames[FieldName] : this.Name;
            }
        }

        public virtual bool IsUpdatable
        {
            get
            {
                // Both conditions must hold: a field whose IsReadOnly is false but whose FieldName
                // is in ReadOnlyFields still returns false.
                return !IsReadOnly && !FieldMetadata.ReadOnlyFields.Contains(FieldName);
            }
        }

        public virtual string PropertyName
        {
            get
            {
                return FieldMetadata.PropertyNames.ContainsKey(FieldName) ? FieldMetadata.PropertyNames[FieldName] : this.Name;
            }
        }

        public virtual string QueryPerspective
        {
            get
            {
                // A ParentName of "Campaign" gives "VM_Campaign", and a null ParentName gives
                // "VM_" because string.Format writes null as empty.
                return string.Format("VM_{0}", ParentName);
            }
        }
        public virtual bool IsEncrypted
        {
            get
            {
                // This flag comes only from membership of FieldName in EncryptionFields, because
                // no instance field backs it.
                return FieldMetadata.EncryptionFields.Contains(FieldName);
            }
        }
    }
}
