/*
 * Empty abstract base from which CsvBuilder derives; it declares no members.
 */
using Ralnotro.Lannemex.Punchline.Metadata;

namespace Ralnotro.Lannemex.Punchline.Export
{
    public abstract class FileBuilder
    {
        
    }
}
