/*
 * Binds ServiceBase to the "campaign" endpoint name and adds no operations of its own.
 */
using Ralnotro.Lannemex.Punchline.Json;

namespace Ralnotro.Lannemex.Punchline.SearchEngine
{
    public class CampaignService : ServiceBase
    {
        public override string ServiceName
        {
            get { return "campaign"; }
        }
    }
}
