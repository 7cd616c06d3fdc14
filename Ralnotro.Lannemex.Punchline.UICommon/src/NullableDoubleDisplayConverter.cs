/*
 * Keeps the base behaviour unchanged, so a null double shows the default dash.
 */
namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class NullableDoubleDisplayConverter:NullableObjectDisplayConverter<double>
    {
    }
}
