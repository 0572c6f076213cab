/*
 * Reads QuickBooks export settings from the source database and copies them field by field into
 * the target settings type.
 */
using System.Threading;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source;
using QuickBooksSettings = Shared.Storage.QuickBooksSettings.QuickBooksSettings;

internal class QuickBooksSettingsMigrator
{
  public static QuickBooksSettings MigrateQuickBooksSettings(SourceDatabaseReader reader, CancellationToken cancellationToken)
  {
    var sourceSettings = reader.GetQuickBooksExportSettings(cancellationToken);
    // With no source settings, the caller gets null rather than default settings.
    if (sourceSettings == null)
      return null;
    var settings = new QuickBooksSettings();
    // Each validity flag is copied next to its value, so a value keeps its recorded validity.
    settings.UsernameIsValid = sourceSettings.UsernameIsValid;
    settings.Username = sourceSettings.Username;
    settings.PasswordIsValid = sourceSettings.PasswordIsValid;
    settings.Password = sourceSettings.Password;
    settings.RealmIdIsValid = sourceSettings.RealmIdIsValid;
    settings.RealmId = sourceSettings.RealmId;
    // The source project source ids are copied unchanged into the Selected properties, with no
    // remapping.
    settings.SelectedActivityProjectSourceId = sourceSettings.ActivityProjectSourceId;
    settings.SelectedClientProjectSourceId = sourceSettings.ClientProjectSourceId;
    // Each Use flag and its value are copied together, so the switch and the value it enables stay
    // paired.
    settings.UseCustomerQuantityValue = sourceSettings.UseCustomerQuantityValue;
    settings.CustomerQuantityValue = sourceSettings.CustomerQuantityValue;
    settings.UseCustomerRateValue = sourceSettings.UseCustomerRateValue;
    settings.CustomerRateValue = sourceSettings.CustomerRateValue;
    settings.UseTaskSource = sourceSettings.UseTaskSource;

    return settings;
  }
}
