// Stands in for the maker's PerformanceScope (Oblatix.ManicTime.Shared.Logging): hands on to Log.
using System;

namespace Oblatix.ManicTime.Shared.Logging
{
    public static class PerformanceScope
    {
        public static IDisposable Start(string name, object data) => Log.BeginScope(name, data);
    }
}
