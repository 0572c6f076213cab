// Stands in for the maker's Shared.Logging (LoggingSource hands on to Log; EmbeddedResourceLoader reads a text resource).
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Oblatix.ManicTime.Shared.Logging;

namespace Shared.Logging
{
    public static class LoggingSource
    {
        public static IDisposable Scope(string name, object data) => Log.BeginScope(name, data);

        public static void Notice(string format, params object[] args) => Log.Info(format, args);
    }

    public static class EmbeddedResourceLoader
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetString(string resourceName)
        {
            Assembly assembly = Assembly.GetCallingAssembly();
            string name = assembly.GetManifestResourceNames().FirstOrDefault(n => n.EndsWith(resourceName, StringComparison.OrdinalIgnoreCase))
                ?? throw new FileNotFoundException("Embedded resource not found.", resourceName);
            using (Stream stream = assembly.GetManifestResourceStream(name))
            using (var reader = new StreamReader(stream))
                return reader.ReadToEnd();
        }
    }
}
