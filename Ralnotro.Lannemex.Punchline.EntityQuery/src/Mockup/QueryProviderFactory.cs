/*
 * Picks the mock provider only when the registry value IsMockup parses as boolean true, ignoring
 * case. Any unparsable value, including null, falls back to the real EntityQueryProvider.
 */
using Ralnotro.Lannemex.Punchline.Common;

namespace Ralnotro.Lannemex.Punchline.EntityQuery.Mockup
{
    public static class QueryProviderFactory
    {
        public static IEntityQueryProvider GetQueryProvider()
        {
            var isMockupString = Regedit.GetRegistryValue("IsMockup");
            var isMockup = false;
            bool.TryParse(isMockupString, out isMockup);
            if (isMockup)
            {
                return new Mockup.MockupQueryProvider();
            }
            else
            {
                return new EntityQueryProvider();
            }
        }
    }
}
