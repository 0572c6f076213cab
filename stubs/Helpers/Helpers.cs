// Stands in for the maker's helpers (Oblatix.ManicTime.Shared.Helpers): LogHelper (hands on to Log), Fmt,
// Sha512Helper (lowercase hex of SHA-512 over UTF-8) and EnumerableHelper (Each, Batch).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Oblatix.ManicTime.Shared.Logging;

namespace Oblatix.ManicTime.Shared.Helpers
{
    public static class LogHelper
    {
        public static void Info(string message) => Log.Info(message);

        public static void Error(string message) => Log.Error(message);
    }

    public static class StringHelper
    {
        public static string Fmt(this string format, params object[] args) => string.Format(format, args);
    }

    public static class Sha512Helper
    {
        public static string Compute(string text) => Convert.ToHexStringLower(SHA512.HashData(Encoding.UTF8.GetBytes(text)));
    }

    public static class EnumerableHelper
    {
        public static void Each<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (T item in items)
                action(item);
        }

        public static IEnumerable<T[]> Batch<T>(this IEnumerable<T> items, int size) => items.Chunk(size);
    }
}
