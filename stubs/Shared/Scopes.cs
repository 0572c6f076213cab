// Stands in for the maker's timing scopes in Oblatix.ManicTime.Shared (OperationScope, TimeMeasure): both hand on to Log.
using System;
using Oblatix.ManicTime.Shared.Logging;

namespace Oblatix.ManicTime.Shared
{
    public static class OperationScope
    {
        public static IDisposable Start(string name, object data) => Log.BeginScope(name, data);
    }

    public static class TimeMeasure
    {
        public static IDisposable Start(string name, object data) => Log.BeginScope(name, data);
    }
}
