// Stands in for the maker's ManicTime.Shared (AppPaths, string IsEqual). The default data folder lives under the
// user's local application data, as on Windows.
using System;
using System.IO;

namespace ManicTime.Shared
{
    public static class AppPaths
    {
        public static string TimeLineFolder =>
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Finkit", "ManicTime", "TimeLine");
    }

    public static class StringExtensions
    {
        public static bool IsEqual(this string value, string other) => string.Equals(value, other, StringComparison.OrdinalIgnoreCase);
    }
}
