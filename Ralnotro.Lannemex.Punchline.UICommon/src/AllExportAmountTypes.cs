/*
 * Supplies a fixed, read-only list of nine DisplayExportAmountType entries, one per
 * ExportAmountType value listed. The Instance property builds one shared object on first use.
 * Every instance wraps the same static list, so callers enumerate the entries in the order they
 * are declared below.
 */
#region
using System.Collections.Generic;
using System.Collections.ObjectModel;
#endregion

namespace Ralnotro.Lannemex.Punchline.UICommon {
    public class AllExportAmountTypes : ReadOnlyCollection<DisplayExportAmountType> {
        /// <summary>
        /// ReadOnlyCollection wraps the list rather than copying it. The static field initializer
        /// sets the list before any constructor runs, so it is never null here.
        /// </summary>
        public AllExportAmountTypes()
            : base(list) {
        }

        private static AllExportAmountTypes _instance;

        public static AllExportAmountTypes Instance 
        {
            get {
                // The first read builds the instance; later reads return that same object.
                if (_instance == null) {
                    _instance = new AllExportAmountTypes();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Entries are in this order, with EAll and ESelcted after the numbered values. An entry
        /// added here shows through every instance, because all instances share this list.
        /// </summary>
        private static IList<DisplayExportAmountType> list = new List<DisplayExportAmountType>()
                                                            {
                                                                new DisplayExportAmountType(ExportAmountType.E10),
                                                                new DisplayExportAmountType(ExportAmountType.E25),
                                                                new DisplayExportAmountType(ExportAmountType.E50),
                                                                new DisplayExportAmountType(ExportAmountType.E100),
                                                                new DisplayExportAmountType(ExportAmountType.E200),
                                                                new DisplayExportAmountType(ExportAmountType.E500),
                                                                new DisplayExportAmountType(ExportAmountType.E1000),
                                                                new DisplayExportAmountType(ExportAmountType.EAll),
                                                                new DisplayExportAmountType(ExportAmountType.ESelcted),
                                                            };
    }
}
