/*
 * Runs the migrator and turns the outcome into an exit code. Invalid command-line arguments are
 * logged and give 1 without starting anything. Valid arguments add the migrate-command startup
 * services to the registry, then the startup service controller starts them, giving 0 only on
 * success. After any start attempt, stopping is requested with a ten-second timeout.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using Autofac.Builder;
using Oblatix.ManicTime.Shared.Helpers;
using Oblatix.ManicTime.Shared.Ioc;
using Oblatix.ManicTime.Shared.StartupServices;
using ManicTime.Client.Win.Migrator.CommandLineParsing;
using ManicTime.Client.Win.Migrator.Commands.Migrate;
using Shared.Storage.Sqlite;

namespace ManicTime.Client.Win.Migrator
{
    public class ApplicationController
    {
        private readonly StartupServiceController startupServiceController;

        private readonly CommandLineParserResult commandLineParserResult;

        private readonly IStartupServiceRegistry startupServiceRegistry;

        public ApplicationController(StartupServiceController startupServiceController, CommandLineParserResult commandLineParserResult, IStartupServiceRegistry startupServiceRegistry)
        {
            this.startupServiceController = startupServiceController;
            this.commandLineParserResult = commandLineParserResult;
            this.startupServiceRegistry = startupServiceRegistry;
        }

        public async Task<int> RunAsync(CancellationToken cancellationToken)
        {
            // Registration has to happen before StartAsync, because the controller starts whatever
            // services the registry holds at that point.
            if (commandLineParserResult.IsValid == true)
            {
                this.startupServiceRegistry.AddMigrateCommandStartupServices();
            }
            else
            {
                // The parse result's text form is the only feedback for bad arguments.
                LogHelper.Info("{0}".Fmt(this.commandLineParserResult));
                return 1;
            }

            try
            {
                StartupServiceStartResult startResult = await this.startupServiceController.StartAsync(cancellationToken).ConfigureAwait(false);
                // Any start result other than Success, for example a partial failure, maps to exit
                // code 1.
                return startResult == StartupServiceStartResult.Success ? 0 : 1;
            }
            finally
            {
                try
                {
                    // This runs even when StartAsync throws, so services that did start are still
                    // asked to stop.
                    await this.startupServiceController.StopAsync(TimeSpan.FromSeconds(10), cancellationToken).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    // A failure while stopping is logged and swallowed, so it cannot replace the
                    // exit code or an exception already thrown by StartAsync.
                    LogHelper.Error(ex.ToString());
                }
            }
        }
    }
}
