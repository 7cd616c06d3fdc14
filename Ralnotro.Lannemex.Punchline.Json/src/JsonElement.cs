using System;

namespace Ralnotro.Lannemex.Punchline.Json
{
    /// <summary>
    /// Base of every node of a parsed or built JSON tree: JsonObject, JsonArray and JsonValue.
    /// </summary>
    public abstract class JsonElement
    {
    }
}
