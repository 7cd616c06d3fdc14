/*
 * Lists six ways to split a date series, implicitly numbered 0 to 5.
 */
namespace Ralnotro.Lannemex.Punchline.EntityQuery
{
    public enum DateTimeSeriesType
    {
        ByDay,
        ByWeek,
        ByMonth,
        CrossDay,
        CrossWeek,
        CrossMonth
    }
}
