/*
 * Writes migrated active-tag state (timer durations, the last stopwatch tag, the last pomodoro
 * tags and the last active tag controller) into a document database. The constructor registers a
 * configuration for each of the four document types on the database it is given, so an instance is
 * set up before any write method runs. Each write method hands its one document to CreateAsync and
 * awaits it.
 */
using System.Threading;
using System.Threading.Tasks;
using Shared.Storage.DocumentDb;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.ActiveTag

{
    public class LastActiveTagDatabase
    {
        /// <summary>
        /// Supplied by the caller. All four document types are configured on it and written through
        /// it.
        /// </summary>
        private readonly DocumentDatabase documentDatabase;

        public LastActiveTagDatabase(DocumentDatabase documentDatabase)
        {
            this.documentDatabase = documentDatabase;
            //lastTimerDurations
            this.documentDatabase.Configure<LastTimerDurations>(DocumentConfiguration.Create<LastTimerDurations>());
            // The stopwatch tag type derives from TagNoteCombination but is registered as its own
            // document type.
            this.documentDatabase.Configure<LastStopwatchTag>(DocumentConfiguration.Create<LastStopwatchTag>());
            //lastpomodorotag
            this.documentDatabase.Configure<LastPomodoroTag>(DocumentConfiguration.Create<LastPomodoroTag>());
            // Registered last, like the others, inside the constructor, so
            // UpdateLastActiveTagControllerAsync can never run on an unconfigured database.
            this.documentDatabase.Configure<LastActiveTagController>(DocumentConfiguration.Create<LastActiveTagController>());
        }

        public async Task UpdateLastActiveTagControllerAsync(LastActiveTagController lastActiveTagController, CancellationToken cancellationToken)
        {
            // ConfigureAwait(false) lets the continuation resume without the caller's
            // synchronization context. Nothing runs after the write.
            await this.documentDatabase.CreateAsync(lastActiveTagController, cancellationToken).ConfigureAwait(false);
        }

        public async Task UpdateLastTimerDurationsAsync(
            LastTimerDurations lastTimerDurations,
            CancellationToken cancellationToken)
        {
            await this.documentDatabase.CreateAsync(lastTimerDurations, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Update LastStopwatchTag document
        /// </summary>
        public async Task UpdateLastStopwatchTagAsync(LastStopwatchTag lastStopwatchTag, CancellationToken cancellationToken)
        {
            await this.documentDatabase.CreateAsync(lastStopwatchTag, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Update LastPomodoroTag
        /// </summary>
        public async Task UpdateLastPomodoroTagAsync(LastPomodoroTag lastPomodoroTag, CancellationToken cancellationToken)
        {
            await this.documentDatabase.CreateAsync(lastPomodoroTag, cancellationToken).ConfigureAwait(false);
        }
    }
}
