/*
 * Supplies one shared column builder that reports EntityType.Account; all other behavior comes
 * from BaseColumnBuilder.
 */
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.UIControls;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public class AccountColumnBuilder : BaseColumnBuilder
    {
        private static AccountColumnBuilder _instance;

        /// <summary>
        /// Private, so Instance is the only way to get one.
        /// </summary>
        private AccountColumnBuilder()
        {

        }

        public static AccountColumnBuilder Instance
        {
            get
            {
                // Built lazily on the first read; each later read returns that same object.
                if (_instance == null)
                {
                    _instance = new AccountColumnBuilder();
                }

                return _instance;

            }
        }

        public override EntityType EntityType
        {
            get { return EntityType.Account; }
        }
    }
}
