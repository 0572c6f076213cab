/*
 * Console entry point that runs MigrateCommand, passing it a clock for elapsed time and a token
 * that Ctrl+C cancels, and returns its exit code. An assembly-resolve hook loads one named
 * assembly from a fixed folder, unblocking the file first if needed.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using ManicTime.Client.Win.Migrator.Commands.Migrate;

internal class Program
{
    /// <summary>
    /// Started when the type initializes, so the time includes startup work done before Main runs.
    /// </summary>
    private static readonly Stopwatch Watch = Stopwatch.StartNew();

    private static bool pauseOnExit;

    private static async Task<int> MainAsync(string[] args, CancellationToken cancellationToken)
    {
        return await new MigrateCommand(() => Watch.Elapsed, cancellationToken).RunAsync(args).ConfigureAwait(false);
    }

    private static int Main(string[] args)
    {
        // Start on a running Stopwatch does nothing, so timing continues from type initialization.
        Watch.Start();
        // Hooked before MainAsync so assembly loads triggered by the migration go through
        // OnAssemblyResolve.
        AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;

        var tokenSource = new CancellationTokenSource();
        Console.CancelKeyPress += (sender, e) =>
        {
            // Keeps the process alive so the migration can see the token and return its own exit
            // code.
            e.Cancel = true;
            tokenSource.Cancel();
        };

        var task = MainAsync(args, tokenSource.Token);
        // Blocks until the migration ends; a fault surfaces here as an AggregateException.
        int result = task.Result;

        // Shows the elapsed time and exit code, then waits for a key.
        if (pauseOnExit)
        {
            MigrateCommand.WriteElapsedTime(() => Watch.Elapsed);
            Console.WriteLine($"Exited with return code {result}.");
            Console.ReadKey();
        }

        return result;
    }

    private static Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
    {
        try
        {
            // Any other name returns null, leaving the runtime's normal failure in place.
            if (args.Name.StartsWith("(unreadable)"))
                return LoadPrivateAssembly();

            return null;
        }
        catch (Exception ex)
        {
            // Errors are written to the console and null is returned, so the handler never throws
            // into the runtime.
            Console.WriteLine(string.Format("(unreadable)", args.Name, args.RequestingAssembly?.FullName, ex));
            return null;
        }
    }

    private static Assembly LoadPrivateAssembly()
    {
        string directory = Path.Combine("(unreadable)", "(unreadable)");
        string name = "(unreadable)";
        var file = new FileInfo(Path.Combine(directory, string.Format("(unreadable)", name)));

        // This exception is caught and reported by OnAssemblyResolve.
        if (!file.Exists)
            throw new FileNotFoundException(file.FullName);

        if (FileUnblocker.IsBlocked(file.FullName))
            FileUnblocker.Unblock(file.FullName);

        return Assembly.LoadFrom(file.FullName);
    }
}
