/*
 * Holds string constants for the HTTP verbs POST and GET.
 */
namespace Ralnotro.Lannemex.Punchline.Https
{
    public class HttpMethod
    {
        public HttpMethod()
        {
        }
        public const string Post = "POST";
        public const string Get = "GET";
    }
}
