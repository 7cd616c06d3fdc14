/*
 * Declares an empty class with only a parameterless constructor.
 */
namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class ExportManager
    {
        public ExportManager()
        {
        }
    }
}
