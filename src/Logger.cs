/*
 * Log and Info make the same Info call, and LogBlock and BeginScope make the same BeginScope call,
 * so either name of a pair can be used; Error passes the exception object itself rather than a
 * message.
 */
using System;
using Oblatix.ManicTime.Shared.Logging;

// The program's logging facade; every call hands on to Oblatix.ManicTime.Shared.Logging.Log.
internal static class Logger
{
    public static void Log(string message) => Oblatix.ManicTime.Shared.Logging.Log.Info(message);

    public static void Info(string message) => Oblatix.ManicTime.Shared.Logging.Log.Info(message);

    public static void Error(Exception exception) => Oblatix.ManicTime.Shared.Logging.Log.Error(exception);

    public static IDisposable LogBlock(string name, object data) => Oblatix.ManicTime.Shared.Logging.Log.BeginScope(name, data);

    public static IDisposable BeginScope(string name, object data) => Oblatix.ManicTime.Shared.Logging.Log.BeginScope(name, data);
}
