/*
 * An internal contract for types that produce a script as a string.
 */
namespace Ralnotro.Lannemex.Punchline.EntityQuery
{
    using System.Diagnostics.CodeAnalysis;

    internal interface ISqlScriptable
    {
        string GetScript();
    }
}
