/*
 * One ordering term: field name, direction flag, index among terms, and a script string.
 */
namespace Ralnotro.Lannemex.Punchline.EntityQuery
{
    using System.Diagnostics.CodeAnalysis;

    public interface IOrderBy
    {
        string FieldName { get; set; }

        bool IsAscendingBy { get; set; }

        int OrderIndex { get; set; }

        string GetScript();
    }
}
