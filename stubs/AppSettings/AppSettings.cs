// Stands in for the maker's application settings (Oblatix.ManicTime.Shared.AppSettings): GlobalAppSettings over a
// settings source; every snapshot is read fresh from the source's current DynamicSettings, and an updater saves a
// changed copy back through the source's IDynamicSettingsSourceUpdater.
using System;
using System.Threading;
using System.Threading.Tasks;
using Oblatix.ManicTime.Shared.Database;

namespace Oblatix.ManicTime.Shared.AppSettings
{
    public interface IGlobalAppSettingsSnapshot
    {
        string DataDirectory { get; }

        string DatabaseDirectory { get; }

        object GetCurrentEnvironmentValueOrDefaultFromAppConfig(string key);

        T Get<T>(string key);
    }

    public interface IGlobalAppSettingsUpdater : IDisposable
    {
        void SetValue(string key, object value);

        void Set(string key, object value);

        Task SaveAsync(CancellationToken cancellationToken);
    }

    public interface IDynamicSettingsSourceUpdater
    {
        Task UpdateAsync(DynamicSettings settings, CancellationToken cancellationToken);
    }

    public abstract class MemorySettingsSource
    {
        protected MemorySettingsSource(DynamicSettings settings)
        {
            Settings = settings;
        }

        public DynamicSettings Settings { get; protected set; }
    }

    public class GlobalAppSettings : IGlobalAppSettingsSnapshot
    {
        private readonly MemorySettingsSource source;

        public GlobalAppSettings(MemorySettingsSource source)
        {
            this.source = source;
        }

        public IGlobalAppSettingsSnapshot Snapshot => GetSnapshot();

        public IGlobalAppSettingsSnapshot GetSnapshot() => new SettingsSnapshot(source.Settings);

        public Task<IGlobalAppSettingsUpdater> CreateUpdaterAsync(CancellationToken cancellationToken) =>
            Task.FromResult<IGlobalAppSettingsUpdater>(new SettingsUpdater(source));

        public Task<IGlobalAppSettingsUpdater> BeginUpdateAsync(CancellationToken cancellationToken) => CreateUpdaterAsync(cancellationToken);

        string IGlobalAppSettingsSnapshot.DataDirectory => GetSnapshot().DataDirectory;

        string IGlobalAppSettingsSnapshot.DatabaseDirectory => GetSnapshot().DatabaseDirectory;

        object IGlobalAppSettingsSnapshot.GetCurrentEnvironmentValueOrDefaultFromAppConfig(string key) => GetSnapshot().GetCurrentEnvironmentValueOrDefaultFromAppConfig(key);

        T IGlobalAppSettingsSnapshot.Get<T>(string key) => GetSnapshot().Get<T>(key);

        private sealed class SettingsSnapshot : IGlobalAppSettingsSnapshot
        {
            private readonly DynamicSettings settings;

            public SettingsSnapshot(DynamicSettings settings)
            {
                this.settings = settings ?? new DynamicSettings();
            }

            public string DataDirectory => Get<string>("DataDirectory");

            public string DatabaseDirectory => Get<string>("DatabaseDirectory");

            public object GetCurrentEnvironmentValueOrDefaultFromAppConfig(string key) => settings.TryGetValue(key, out object value) ? value : null;

            public T Get<T>(string key) => DatabaseExtensions.ChangeType<T>(GetCurrentEnvironmentValueOrDefaultFromAppConfig(key));
        }

        private sealed class SettingsUpdater : IGlobalAppSettingsUpdater
        {
            private readonly MemorySettingsSource source;
            private DynamicSettings settings;

            public SettingsUpdater(MemorySettingsSource source)
            {
                this.source = source;
                settings = source.Settings ?? new DynamicSettings();
            }

            public void SetValue(string key, object value) => settings = settings.Add(key, value);

            public void Set(string key, object value) => SetValue(key, value);

            public Task SaveAsync(CancellationToken cancellationToken)
            {
                if (!(source is IDynamicSettingsSourceUpdater updater))
                    throw new InvalidOperationException("The settings source " + source.GetType().Name + " cannot be updated.");
                return updater.UpdateAsync(settings, cancellationToken);
            }

            public void Dispose() => settings = null;
        }
    }
}
