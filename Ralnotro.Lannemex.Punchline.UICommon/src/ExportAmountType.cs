/*
 * Export sizes whose values step by 100 from E10 to E1000, with EAll and ESelcted set far higher.
 */
namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public enum ExportAmountType
    {
        None,
        E10 = 100,
        E25 = 200,
        E50 = 300,
        E100 = 400,
        E200 = 500,
        E500 = 600,
        E1000 = 700,
        EAll = 10000,
        ESelcted = 20000
    }
}
