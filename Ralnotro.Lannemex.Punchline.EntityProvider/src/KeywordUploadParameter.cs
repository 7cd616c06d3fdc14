/*
 * Upload parameters carrying campaign and ad group keys, with Count fixed at two.
 */
namespace Ralnotro.Lannemex.Punchline.EntityProvider
{
    public class KeywordUploadParameter : UploadParameters
    {
        public int CampaignKey { get; set; }
        public int AdGroupKey { get; set; }

        public override int Count
        {
            get { return 2; }
        }
    }
}
