/*
 * Source tag shortcut: a single-character Key bound to a set of tags, notes and a settings string.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.TagShortcuts
{
    public class SourceTagShortcut
    {
        public int Id { get; set; }
        public string[] Tags { get; set; }
        public string Notes { get; set; }
        public char Key { get; set; }
        public string Settings { get; set; }
    }
}
