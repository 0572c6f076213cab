using System.Collections.Generic;

// The obfuscator's string table: the ids the program's files use, with the values their callers need.
internal static class ResourceStrings
{
    private static readonly Dictionary<int, string> Strings = new Dictionary<int, string>
    {
        // start path (MigrateConfigurationStartupService, MigrateCommand)

        // source reader

        // migration service

        // target jobs

    };

    public static string GetString(int id) => Strings[id];
}
