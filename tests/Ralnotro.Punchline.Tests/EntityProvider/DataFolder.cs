using Ralnotro.Lannemex.Punchline.EntityProvider;
using Ralnotro.Punchline.Tests.DataAccess;

namespace Ralnotro.Punchline.Tests.EntityProvider
{
    /// <summary>
    /// A fresh data folder per test class, with the providers initialized as at program start.
    /// </summary>
    public sealed class DataFolder : DatabaseDomain
    {
        public DataFolder()
        {
            Run(EntityProviderFactory.Initialize);
        }
    }
}
