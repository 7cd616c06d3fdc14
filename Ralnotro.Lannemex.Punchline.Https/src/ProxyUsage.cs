/*
 * Lists three proxy choices numbered 0 to 2. Auto is the enum's default value.
 */
namespace Ralnotro.Lannemex.Punchline.Https
{
    public enum ProxyUsage
    {
        Auto = 0,
        UseSystemProxy = 1,
        Disable = 2,
    }
}
