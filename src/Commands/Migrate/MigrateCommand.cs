/*
 * Runs one migration from command-line arguments. Parse turns the arguments into a
 * CommandLineParserResult, and RunAsync packs its values into settings. It then builds a service
 * container holding those settings and the parsed result, and hands control to the resolved
 * ApplicationController. The controller's exit code is returned, any exception from that call
 * becomes an error line and exit code 1, and the elapsed time is printed last either way.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ManicTime.Client.Win.Migrator.CommandLineParsing;
using ManicTime.Client.Win.Migrator.Infrastructure;
using ManicTime.Client.Win.Migrator.Infrastructure.ConsoleWriting;
using Oblatix.ManicTime.Shared;
using Oblatix.ManicTime.Shared.AppSettings;
using Oblatix.ManicTime.Shared.Ioc;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate
{
    public class MigrateCommand
    {
        private readonly Func<TimeSpan> elapsed;

        private readonly CancellationToken cancellationToken;

        public MigrateCommand(Func<TimeSpan> elapsed, CancellationToken cancellationToken)
        {
            this.elapsed = elapsed;
            this.cancellationToken = cancellationToken;
        }

        public async Task<int> RunAsync(string[] args)
        {
            CommandLineParserResult result = Parse(args);
            // Reset before the run so the shared flag reads false unless something during this run
            // sets it.
            MigrationResult.IsSuccessful = false;

            // The third key comes from a ResourceStrings lookup rather than a literal; the other
            // three are plain names.
            var settings = new DynamicSettings()
                .Add("DataDirectory", result.DataDirectory)
                .Add("DatabaseDirectory", result.DatabaseDirectory)
                .Add(ResourceStrings.GetString(32866), result.SourceDatabaseFileName)
                .Add("DatabasePassword", result.DatabasePassword);

            // Parse errors do not end the run here; the parsed result is registered in the
            // container as an instance for the components resolved from it.
            IServiceLocator serviceLocator = new ApplicationConfigurator()
                .WithAssembly(typeof(MigrateCommand).Assembly)
                .WithAssembly(typeof(GlobalAppSettings).Assembly)
                .WithInstance(new GlobalAppSettings(new MigratorSettingsSourceSource(settings)))
                .WithInstance(result)
                .Configure();

            // The setup above sits outside the try, so a failure while building settings or the
            // container neither becomes exit code 1 nor is followed by the elapsed-time line.
            try
            {
                // ConfigureAwait(false) lets the rest of the method, including the finally,
                // continue without the caller's synchronization context.
                return await serviceLocator.Resolve<ApplicationController>().RunAsync(this.cancellationToken).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                MigratorConsoleWriter.Write(new ConsoleEntry.Error(ex.Message));
                return 1;
            }
            finally
            {
                WriteElapsedTime(this.elapsed);
            }
        }

        public static void WriteElapsedTime(Func<TimeSpan> elapsed)
        {
            // The hh part is only the hours field, so whole days drop out: 25 hours prints
            // 01:00:00.000, while 62.5 seconds prints 00:01:02.500.
            MigratorConsoleWriter.Write(new ConsoleEntry.Info($"Elapsed time: {elapsed():hh\\:mm\\:ss\\.fff}"));
        }

        private static CommandLineParserResult Parse(string[] args)
        {
            var result = new CommandLineParserResult();
            for (int i = 0; i < args.Length; i++)
            {
                // Null for the last argument, so an option given last has no value to take.
                string value = i + 1 < args.Length ? args[i + 1] : null;
                if (CommandArgumentHelper.TryParse(args[i], value, "--data-directory", IsGiven, v => result.DataDirectory = v)
                    || CommandArgumentHelper.TryParse(args[i], value, "--database-directory", IsGiven, v => result.DatabaseDirectory = v)
                    || CommandArgumentHelper.TryParse(args[i], value, "--source-file-name", IsGiven, v => result.SourceDatabaseFileName = v)
                    || CommandArgumentHelper.TryParse(args[i], value, "--password", IsGiven, v => result.DatabasePassword = v))
                {
                    // Skips the value just consumed, so the loop resumes at the next option; the
                    // first TryParse in the chain that succeeds wins.
                    i++;
                }
                else
                {
                    result.Errors.Add($"Unknown option or missing value: {args[i]}");
                }
            }

            if (result.DataDirectory == null)
                result.Errors.Add("The data directory is missing.");
            if (result.DatabaseDirectory == null)
                result.Errors.Add("The database directory is missing.");

            // Unknown options and missing directories all count as errors; for example, an empty
            // argument array yields two errors and IsValid false.
            result.IsValid = result.Errors.Count == 0;
            return result;
        }

        private static bool IsGiven(string value) => !string.IsNullOrWhiteSpace(value);
    }
}
