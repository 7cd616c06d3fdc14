/*
 * Supplies one shared column builder that reports EntityType.Keyword; the remaining behavior comes
 * from BaseColumnBuilder.
 */
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.UIControls;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public class KeywordColumnBuilder : BaseColumnBuilder
    {
        private static KeywordColumnBuilder _instance;

        /// <summary>
        /// Private, so Instance is the only way to get one.
        /// </summary>
        private KeywordColumnBuilder()
        {

        }

        public static KeywordColumnBuilder Instance
        {
            get
            {
                // Created lazily on first access; later reads return that same object.
                if (_instance == null)
                {
                    _instance = new KeywordColumnBuilder();
                }

                return _instance;
            }
        }

        public override EntityType EntityType
        {
            get { return EntityType.Keyword; }
        }

    }
}
