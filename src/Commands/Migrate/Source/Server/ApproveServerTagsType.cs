/*
 * Three levels, where Default, AllowWrite and ReadOnly are aliases equal to None, Warn and Strict.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Server
{
    public enum ApproveServerTagsType
    {
        None = 0,
        Warn = 1,
        Strict = 2,
        Default = None,
        AllowWrite = Warn,
        ReadOnly = Strict,
    }
}
