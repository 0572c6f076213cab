// Stand-in for the maker's logging library (Oblatix.ManicTime.Shared.Logging): log lines go to standard error;
// a scope logs its name and elapsed time when it is disposed.
using System;
using System.Diagnostics;

namespace Oblatix.ManicTime.Shared.Logging
{
    public static class Log
    {
        public static void Info(string format, params object[] args) => Write("INFO", args == null || args.Length == 0 ? format : string.Format(format, args));

        public static void Debug(string message) => Write("DEBUG", message);

        public static void Error(string message) => Write("ERROR", message);

        public static void Error(Exception exception) => Write("ERROR", exception?.ToString());

        public static IDisposable BeginScope(string name, object data = null) => new Scope(name, data);

        private static void Write(string level, string message) => Console.Error.WriteLine($"{DateTime.Now:HH:mm:ss.fff} {level} {message}");

        private sealed class Scope : IDisposable
        {
            private readonly string name;
            private readonly Stopwatch watch = Stopwatch.StartNew();

            public Scope(string name, object data)
            {
                this.name = name;
                Write("BEGIN", data == null ? name : $"{name} {data}");
            }

            public void Dispose() => Write("END", $"{name} {watch.Elapsed.TotalMilliseconds:0} ms");
        }
    }
}
