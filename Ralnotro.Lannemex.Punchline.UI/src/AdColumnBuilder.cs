/*
 * Supplies a single shared column builder tagged EntityType.Ad; the column logic itself comes from
 * BaseColumnBuilder.
 */
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.UIControls;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public class AdColumnBuilder : BaseColumnBuilder
    {
        private static AdColumnBuilder _instance;

        /// <summary>
        /// Private, so Instance is the only way to get one.
        /// </summary>
        private AdColumnBuilder()
        {

        }

        public static AdColumnBuilder Instance
        {
            get
            {
                // Created on first access and reused for every later read.
                if (_instance == null)
                {
                    _instance = new AdColumnBuilder();
                }

                return _instance;
            }
        }

        public override EntityType EntityType
        {
            get { return EntityType.Ad; }
        }
  
    }
}
