/*
 * Writes console entries in each entry's colour, and a shared lock stops one thread's colour
 * change, line and reset from interleaving with another's.
 */
using System;

namespace ManicTime.Client.Win.Migrator.Infrastructure.ConsoleWriting
{
    public static class MigratorConsoleWriter
    {
        private static readonly object LockObject = new object();

        public static void Write(ConsoleEntry entry)
        {
            lock (LockObject)
            {
                Console.ForegroundColor = entry.GetColor();
                Console.WriteLine(entry.Text);
                Console.ResetColor();
            }
        }
    }
}
