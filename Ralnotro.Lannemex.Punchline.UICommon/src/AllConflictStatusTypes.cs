/*
 * Lists the six conflict status values, each wrapped in DisplayConflictStatusType, as one
 * read-only list. Instance builds a shared wrapper on first read, and every instance, including
 * ones made through the public constructor, wraps the same static list.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class AllConflictStatusTypes : ReadOnlyCollection<DisplayConflictStatusType>
    {
        static AllConflictStatusTypes _instance;
        public AllConflictStatusTypes() : base(list)
        {

        }

        public static AllConflictStatusTypes Instance
        {
            get
            {
                // The first read builds the wrapper, and later reads return that same object.
                if (_instance == null)
                {
                    _instance = new AllConflictStatusTypes();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Callers enumerate the entries in this order. Static initializers run before any
        /// constructor, so base never receives a null list.
        /// </summary>
        static IList<DisplayConflictStatusType> list = new List<DisplayConflictStatusType>
            {
                new DisplayConflictStatusType(ConflictStatusType.None), 
                new DisplayConflictStatusType(ConflictStatusType.SameChange), 
                new DisplayConflictStatusType(ConflictStatusType.HigherCampaignConflict), 
                new DisplayConflictStatusType(ConflictStatusType.Diff), 
                new DisplayConflictStatusType(ConflictStatusType.Duplicate),
                new DisplayConflictStatusType(ConflictStatusType.Deleted)
            };
    }
}
