/*
 * A static map from names to integer indexes, null until some code assigns it.
 */
using System.Collections.Generic;

internal class SharedLookup
{
    internal static Dictionary<string, int> NameIndexes;
}
