/*
 * Supplies one shared column builder for EntityType.AdGroup; BaseColumnBuilder supplies the rest.
 */
using Ralnotro.Lannemex.Punchline.UIControls;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public class AdGroupColumnBuilder : BaseColumnBuilder
    {
        private static AdGroupColumnBuilder _instance;

        /// <summary>
        /// Private, so Instance is the only way to get one.
        /// </summary>
        private AdGroupColumnBuilder()
        {

        }

        public static AdGroupColumnBuilder Instance
        {
            get
            {
                // Lazily created on first read; subsequent reads return that same object.
                if (_instance == null)
                {
                    _instance = new AdGroupColumnBuilder();
                }

                return _instance;
            }
        }
        
        public override EntityType EntityType
        {
            get
            {
                // This value is the only thing that separates this builder from the other
                // BaseColumnBuilder subclasses.
                return EntityType.AdGroup;
            }
        }
    }
}
