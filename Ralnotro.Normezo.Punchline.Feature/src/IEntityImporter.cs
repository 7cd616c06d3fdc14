/*
 * Contract for importing a named file into an account with cancellation, reporting progress
 * through ImportProgressed.
 */
namespace Ralnotro.Normezo.Punchline.Feature
{
    using System.Threading;

    public interface IEntityImporter
    {
        event ImportProgressedEventHandler ImportProgressed;

        ImportResult Import(int accountKey, string fileName, CancellationToken cancelToken);
    }
}
