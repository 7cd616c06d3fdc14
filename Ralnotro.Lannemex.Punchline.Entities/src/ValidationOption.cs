namespace Ralnotro.Lannemex.Punchline.Entities
{
    /// <summary>
    /// Options handed to EntityBase.Validate; AccountDomainCache keeps the account data of the
    /// known subclasses for the URL domain checks.
    /// </summary>
    public class ValidationOption
    {
    }

    /// <summary>
    /// Account data for validating campaigns and ad groups.
    /// </summary>
    public class CommonValidationOption : ValidationOption
    {
        public int AccountKey { get; set; }
        public string AccountDomain { get; set; }
    }

    /// <summary>
    /// Account data for ad validation.
    /// </summary>
    public class AdValidationOption : ValidationOption
    {
        public int AccountKey { get; set; }
        public string AccountDomain { get; set; }
    }
}
