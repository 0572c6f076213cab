/*
 * Holds QuickBooks export settings read from the source: a user name, password and realm id, each
 * with its own validity flag; the project source ids for activity and client; and customer
 * quantity and rate values, each with a flag saying whether to use it.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.QuickBooksExport
{
    public class SourceQuickBooksExportSettings
    {
        public bool UsernameIsValid { get; set; }
        public string Username { get; set; }
        public bool PasswordIsValid { get; set; }
        public string Password { get; set; }
        public bool RealmIdIsValid { get; set; }
        public string RealmId { get; set; }
        public string ActivityProjectSourceId { get; set; }
        public string ClientProjectSourceId { get; set; }
        public bool UseCustomerQuantityValue { get; set; }
        public string CustomerQuantityValue { get; set; }
        public bool UseCustomerRateValue { get; set; }
        public string CustomerRateValue { get; set; }
        public bool UseTaskSource { get; set; }
    }
}
