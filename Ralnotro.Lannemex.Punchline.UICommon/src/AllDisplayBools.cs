/*
 * Holds the two boolean choices for the UI, true first and then false, each wrapped in a
 * DisplayBool, as a read-only collection with a cached shared instance.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class AllDisplayBools : ReadOnlyCollection<DisplayBool>
    {
        private static AllDisplayBools _instance;

        public AllDisplayBools()
            : base(list)
        {
        }

        /// <summary>
        /// Created once, on first read.
        /// </summary>
        public static AllDisplayBools Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new AllDisplayBools();
                }
                return _instance;
            }
        }

        private static IList<DisplayBool> list = new List<DisplayBool>()
        {
            new DisplayBool(true),
            new DisplayBool(false)
            
        };
    }
}
