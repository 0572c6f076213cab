using System.IO;

// Removes the "downloaded from the internet" mark (the Zone.Identifier stream) from a file before it is loaded.
internal static class FileUnblocker
{
    private const string ZoneIdentifierStream = ":Zone.Identifier";

    public static bool IsBlocked(string fileName) => File.Exists(fileName + ZoneIdentifierStream);

    public static void Unblock(string fileName) => File.Delete(fileName + ZoneIdentifierStream);
}
