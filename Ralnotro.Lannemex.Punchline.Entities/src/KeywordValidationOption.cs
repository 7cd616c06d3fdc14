/*
 * Extends ValidationOption with an account key and an account domain.
 */
namespace Ralnotro.Lannemex.Punchline.Entities
{
    public class KeywordValidationOption : ValidationOption
    {
        public int AccountKey { get; set; }
        public string AccountDomain { get; set; }
    }
}
