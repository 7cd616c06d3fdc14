/*
 * Contract that analyzes a single Entry for an account and returns an EntityResult.
 */
namespace Ralnotro.Normezo.Punchline.Feature
{
    using Ralnotro.FileParser;
    using Ralnotro.Lannemex.Punchline.EntityProvider;

    public interface IBaiduEntityImporter
    {
        EntityResult Analysis(int accountKey, Entry entry);
    }
}
