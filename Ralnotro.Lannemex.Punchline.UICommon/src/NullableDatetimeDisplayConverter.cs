/*
 * Shows a nullable date, using the text assigned in the constructor instead of the base dash when
 * the date is null.
 */
using System;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class NullableDatetimeDisplayConverter:NullableObjectDisplayConverter<DateTime>
    {
        public NullableDatetimeDisplayConverter()
        {
            this.NullValueDisplayName = "未设置";
        }
    }
}
