/*
 * Builds a fixed registry of database tables. Each table name is a string constant, each constant
 * backs one static ObjectInfo marked as a table, and a static dictionary maps each name back to
 * its ObjectInfo for lookup by name. Ad, AdGroup, Campaign, Keyword and Account each come with
 * _Backup and _Conflict companions, while CalendarDateTime, FilterTempalte and SystemConfig stand
 * alone. Everything is created once, during type initialization, and is shared by every caller.
 */
using System.Collections.Generic;
using Ralnotro.Lannemex.Punchline.Metadata.Resource;

namespace Ralnotro.Lannemex.Punchline.Metadata
{
    /// <summary>
    /// Holds only static members. The readonly modifier fixes each reference but not the object:
    /// Name and ObjectType are settable, so changing one changes it for every caller and for the
    /// matching dictionary value, which is the same instance.
    /// </summary>
    public class ObjectMetadata
    {
        // ReSharper disable InconsistentNaming
        public static readonly ObjectInfo OBJECT_CALENDARDATETIME = new ObjectInfo
        {
            Name = TABLENAME_CALENDARDATETIME,
            ObjectType = ObjectType.Table,
        };
        /// <summary>
        /// The _Backup entries follow the same pattern as the base tables. Each differs only in the
        /// name constant it points at, so a new companion table needs its own constant, field and
        /// dictionary entry.
        /// </summary>
        public static readonly ObjectInfo OBJECT_ADGROUP_BACKUP = new ObjectInfo
        {
            Name = TABLENAME_ADGROUP_BACKUP,
            ObjectType = ObjectType.Table,
        };
        public static readonly ObjectInfo OBJECT_AD_BACKUP = new ObjectInfo
        {
            Name = TABLENAME_AD_BACKUP,
            ObjectType = ObjectType.Table,
        };
        public static readonly ObjectInfo OBJECT_CAMPAIGN_BACKUP = new ObjectInfo
        {
            Name = TABLENAME_CAMPAIGN_BACKUP,
            ObjectType = ObjectType.Table,
        };
        public static readonly ObjectInfo OBJECT_KEYWORD_BACKUP = new ObjectInfo
        {
            Name = TABLENAME_KEYWORD_BACKUP,
            ObjectType = ObjectType.Table,
        };
        public static readonly ObjectInfo OBJECT_AD = new ObjectInfo
        {
            Name = TABLENAME_AD,
            ObjectType = ObjectType.Table,
        };
        public static readonly ObjectInfo OBJECT_ADGROUP = new ObjectInfo
        {
            Name = TABLENAME_ADGROUP,
            ObjectType = ObjectType.Table,
        };
        /// <summary>
        /// The _Conflict entries are built the same way and are registered under their own names.
        /// Looking up a base name such as "AdGroup" returns the base table's entry, never its
        /// conflict companion.
        /// </summary>
        public static readonly ObjectInfo OBJECT_ADGROUP_CONFLICT = new ObjectInfo
        {
            Name = TABLENAME_ADGROUP_CONFLICT,
            ObjectType = ObjectType.Table,
        };
        public static readonly ObjectInfo OBJECT_AD_CONFLICT = new ObjectInfo
        {
            Name = TABLENAME_AD_CONFLICT,
            ObjectType = ObjectType.Table,
        };
        public static readonly ObjectInfo OBJECT_CAMPAIGN = new ObjectInfo
        {
            Name = TABLENAME_CAMPAIGN,
            ObjectType = ObjectType.Table,
        };
        public static readonly ObjectInfo OBJECT_CAMPAIGN_CONFLICT = new ObjectInfo
        {
            Name = TABLENAME_CAMPAIGN_CONFLICT,
            ObjectType = ObjectType.Table,
        };
        public static readonly ObjectInfo OBJECT_FILTERTEMPALTE = new ObjectInfo
        {
            Name = TABLENAME_FILTERTEMPALTE,
            ObjectType = ObjectType.Table,
        };
        public static readonly ObjectInfo OBJECT_KEYWORD = new ObjectInfo
        {
            Name = TABLENAME_KEYWORD,
            ObjectType = ObjectType.Table,
        };
        public static readonly ObjectInfo OBJECT_KEYWORD_CONFLICT = new ObjectInfo
        {
            Name = TABLENAME_KEYWORD_CONFLICT,
            ObjectType = ObjectType.Table,
        };
        public static readonly ObjectInfo OBJECT_SYSTEMCONFIG = new ObjectInfo
        {
            Name = TABLENAME_SYSTEMCONFIG,
            ObjectType = ObjectType.Table,
        };
        public static readonly ObjectInfo OBJECT_ACCOUNT_BACKUP = new ObjectInfo
        {
            Name = TABLENAME_ACCOUNT_BACKUP,
            ObjectType = ObjectType.Table,
        };
        public static readonly ObjectInfo OBJECT_ACCOUNT = new ObjectInfo
        {
            Name = TABLENAME_ACCOUNT,
            ObjectType = ObjectType.Table,
        };
        public static readonly ObjectInfo OBJECT_ACCOUNT_CONFLICT = new ObjectInfo
        {
            Name = TABLENAME_ACCOUNT_CONFLICT,
            ObjectType = ObjectType.Table,
        };


        /// <summary>
        /// These are compile-time constants, so the field initializers above can use them even
        /// though they are declared later. Other assemblies embed the values when they compile, so
        /// renaming a table means rebuilding those callers too.
        /// </summary>
        public const string TABLENAME_CALENDARDATETIME = "CalendarDateTime";
        public const string TABLENAME_ADGROUP_BACKUP = "AdGroup_Backup";
        public const string TABLENAME_AD_BACKUP = "Ad_Backup";
        public const string TABLENAME_CAMPAIGN_BACKUP = "Campaign_Backup";
        public const string TABLENAME_KEYWORD_BACKUP = "Keyword_Backup";
        public const string TABLENAME_AD = "Ad";
        public const string TABLENAME_ADGROUP = "AdGroup";
        public const string TABLENAME_ADGROUP_CONFLICT = "AdGroup_Conflict";
        public const string TABLENAME_AD_CONFLICT = "Ad_Conflict";
        public const string TABLENAME_CAMPAIGN = "Campaign";
        public const string TABLENAME_CAMPAIGN_CONFLICT = "Campaign_Conflict";
        public const string TABLENAME_FILTERTEMPALTE = "FilterTempalte";
        public const string TABLENAME_KEYWORD = "Keyword";
        public const string TABLENAME_KEYWORD_CONFLICT = "Keyword_Conflict";
        public const string TABLENAME_SYSTEMCONFIG = "SystemConfig";
        public const string TABLENAME_ACCOUNT_BACKUP = "Account_Backup";
        public const string TABLENAME_ACCOUNT = "Account";
        /// <summary>
        /// The dictionary below is declared after all the ObjectInfo fields because static
        /// initializers run in textual order; moved above them, it would store null values. Its
        /// keys use the default case-sensitive comparer, so "ad" does not find "Ad". A repeated key
        /// makes the collection initializer throw during type initialization, leaving the whole
        /// class unusable.
        /// </summary>
        public const string TABLENAME_ACCOUNT_CONFLICT = "Account_Conflict";






        // ReSharper restore InconsistentNaming
        public static readonly Dictionary<string, ObjectInfo> ObjectInfos = new Dictionary<string, ObjectInfo>
		{
            {TABLENAME_CALENDARDATETIME, OBJECT_CALENDARDATETIME},
            {TABLENAME_ADGROUP_BACKUP, OBJECT_ADGROUP_BACKUP},
            {TABLENAME_AD_BACKUP, OBJECT_AD_BACKUP},
            {TABLENAME_CAMPAIGN_BACKUP, OBJECT_CAMPAIGN_BACKUP},
            {TABLENAME_KEYWORD_BACKUP, OBJECT_KEYWORD_BACKUP},
            {TABLENAME_AD, OBJECT_AD},
            {TABLENAME_ADGROUP, OBJECT_ADGROUP},
            {TABLENAME_ADGROUP_CONFLICT, OBJECT_ADGROUP_CONFLICT},
            {TABLENAME_AD_CONFLICT, OBJECT_AD_CONFLICT},
            {TABLENAME_CAMPAIGN, OBJECT_CAMPAIGN},
            {TABLENAME_CAMPAIGN_CONFLICT, OBJECT_CAMPAIGN_CONFLICT},
            {TABLENAME_FILTERTEMPALTE, OBJECT_FILTERTEMPALTE},
            {TABLENAME_KEYWORD, OBJECT_KEYWORD},
            {TABLENAME_KEYWORD_CONFLICT, OBJECT_KEYWORD_CONFLICT},
            {TABLENAME_SYSTEMCONFIG, OBJECT_SYSTEMCONFIG},
            {TABLENAME_ACCOUNT_BACKUP, OBJECT_ACCOUNT_BACKUP},
            {TABLENAME_ACCOUNT, OBJECT_ACCOUNT},
            {TABLENAME_ACCOUNT_CONFLICT, OBJECT_ACCOUNT_CONFLICT},

		};
	}
	/// <summary>
	/// Distinguishes tables from views. Every entry registered in ObjectMetadata uses Table.
	/// </summary>
	public enum ObjectType
	{
		/// <summary>
		/// Table has the underlying value 0, which is the enum's default value.
		/// </summary>
		Table,
		/// <summary>
		/// View is 1. Reordering or inserting members would change these numeric values.
		/// </summary>
		View
	}
}
