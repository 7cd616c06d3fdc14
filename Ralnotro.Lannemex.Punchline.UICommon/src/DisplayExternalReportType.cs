/*
 * Wraps an ExternalReportType value for display, with GetDisplayName supplying its text from
 * DisplayNameProvider; the second constructor passes an explicit display name to the base class.
 */
using Ralnotro.Lannemex.Punchline.EntityProvider;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class DisplayExternalReportType : DynamicDisplayObject<ExternalReportType>
    {
        public DisplayExternalReportType(ExternalReportType objectValue) : base(objectValue)
        {
        }

        public DisplayExternalReportType(ExternalReportType objectValue, string displayName)
            : base(objectValue, displayName)
        {
        }

        protected override string GetDisplayName(ExternalReportType value)
        {
            return DisplayNameProvider.GetExternalReportTypeDisplayName(value);
        }
    }
}
