// Stands in for the maker's startup-service library (Oblatix.ManicTime.Shared.StartupServices): services are
// recorded in order, resolved from the container just before each one starts, and stopped in reverse.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using Oblatix.ManicTime.Shared.Logging;

namespace Oblatix.ManicTime.Shared.StartupServices
{
    public enum StartupServiceStartResult
    {
        Success,
        Error
    }

    public interface IStartupService
    {
        Task<StartupServiceStartResult> StartAsync(CancellationToken cancellationToken);

        Task StopAsync(CancellationToken cancellationToken);
    }

    public interface IStartupServiceRegistry
    {
        IReadOnlyList<Type> ServiceTypes { get; }

        IStartupServiceRegistry Add<T>() where T : IStartupService;
    }

    public class StartupServiceRegistry : IStartupServiceRegistry
    {
        private readonly List<Type> serviceTypes = new List<Type>();

        public IReadOnlyList<Type> ServiceTypes => serviceTypes;

        public IStartupServiceRegistry Add<T>() where T : IStartupService
        {
            serviceTypes.Add(typeof(T));
            return this;
        }
    }

    public class StartupServiceController
    {
        private readonly IStartupServiceRegistry registry;
        private readonly ILifetimeScope scope;
        private readonly List<IStartupService> started = new List<IStartupService>();

        public StartupServiceController(IStartupServiceRegistry registry, ILifetimeScope scope)
        {
            this.registry = registry;
            this.scope = scope;
        }

        public async Task<StartupServiceStartResult> StartAsync(CancellationToken cancellationToken)
        {
            foreach (Type type in registry.ServiceTypes)
            {
                try
                {
                    // resolved only now: a service may need what the previous one registered or saved
                    var service = (IStartupService)scope.Resolve(type);
                    started.Add(service);
                    StartupServiceStartResult result;
                    using (Log.BeginScope("Start " + type.Name))
                    {
                        result = await service.StartAsync(cancellationToken).ConfigureAwait(false);
                    }
                    if (result != StartupServiceStartResult.Success)
                    {
                        Log.Error("Startup service " + type.Name + " returned " + result + ".");
                        return result;
                    }
                }
                catch (Exception exception)
                {
                    Log.Error("Startup service " + type.Name + " failed.");
                    Log.Error(exception);
                    return StartupServiceStartResult.Error;
                }
            }
            return StartupServiceStartResult.Success;
        }

        public async Task StopAsync(TimeSpan timeout, CancellationToken cancellationToken)
        {
            for (int i = started.Count - 1; i >= 0; i--)
            {
                IStartupService service = started[i];
                try
                {
                    await service.StopAsync(cancellationToken).WaitAsync(timeout).ConfigureAwait(false);
                }
                catch (Exception exception)
                {
                    Log.Error("Stopping " + service.GetType().Name + " failed.");
                    Log.Error(exception);
                }
            }
            started.Clear();
        }
    }
}
