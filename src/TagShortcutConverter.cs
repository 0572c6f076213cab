/*
 * Reads tag shortcuts from the source database and copies each one's tags, notes and key into a
 * new target TagShortcut, returning them as an array.
 */
using System.Linq;
using System.Threading;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.TagShortcuts;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.TagShortcuts;

internal class TagShortcutConverter
{
	public static TagShortcut[] ConvertTagShortcuts(SourceDatabaseReader source, CancellationToken cancellationToken)
	{
		var tagShortcuts = source.GetTagShortcuts(cancellationToken);

		return tagShortcuts.Select(x => new TagShortcut
		{
			Tags = x.Tags,
			Notes = x.Notes,
			Key = x.Key
		})
			.ToArray();
	}
}
