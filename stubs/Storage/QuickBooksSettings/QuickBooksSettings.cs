// Stands in for the maker's QuickBooks settings store (Shared.Storage.QuickBooksSettings): the settings are one document.
using System.Threading;
using System.Threading.Tasks;
using Shared.Storage.DocumentDb;

namespace Shared.Storage.QuickBooksSettings
{
    public class QuickBooksSettings
    {
        public bool UsernameIsValid { get; set; }
        public string Username { get; set; }
        public bool PasswordIsValid { get; set; }
        public string Password { get; set; }
        public bool RealmIdIsValid { get; set; }
        public string RealmId { get; set; }
        public string SelectedActivityProjectSourceId { get; set; }
        public string SelectedClientProjectSourceId { get; set; }
        public bool UseCustomerQuantityValue { get; set; }
        public string CustomerQuantityValue { get; set; }
        public bool UseCustomerRateValue { get; set; }
        public string CustomerRateValue { get; set; }
        public bool UseTaskSource { get; set; }
    }

    public class QuickBooksSettingsDatabase
    {
        private readonly DocumentDatabase documentDatabase;

        public QuickBooksSettingsDatabase(DocumentDatabase documentDatabase)
        {
            this.documentDatabase = documentDatabase;
            documentDatabase.Configure(DocumentConfiguration.Create<QuickBooksSettings>());
        }

        public Task SaveAsync(QuickBooksSettings settings, CancellationToken cancellationToken) => documentDatabase.CreateAsync(settings, cancellationToken);
    }
}
