/*
 * Builds one Autofac container from registered assemblies and prebuilt instances and returns its
 * IServiceLocator. The With methods return the configurator for chaining and only affect the
 * container if called before Configure. Configure may succeed only once. It registers each
 * instance under its gathered service types, the container itself as IContainer, the SQLite
 * database provider, and every Autofac module found in the added assemblies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Autofac;
using Oblatix.ManicTime.Shared.Helpers;
using Oblatix.ManicTime.Shared.Ioc;

namespace ManicTime.Client.Win.Migrator.Infrastructure
{
    public class ApplicationConfigurator
    {
        public ApplicationConfigurator WithAssembly(Assembly assembly)
        {
            // Each assembly is accepted once, so its modules are registered at most once.
            if (this.assemblies.Contains(assembly))
            {
                throw new InvalidOperationException(string.Format("Assembly {0} has already been added.", assembly));
            }

            this.assemblies.Add(assembly);
            return this;
        }

        private readonly List<Assembly> assemblies = new List<Assembly>();

        /// <summary>
        /// Keys use the instance's own equality, so repeated calls with the same instance add types
        /// to one entry rather than creating a second registration.
        /// </summary>
        private readonly Dictionary<object, List<Type>> instances = new Dictionary<object, List<Type>>();

        public ApplicationConfigurator WithInstance(object instance)
        {
            // Only the runtime type is used, so the instance is not exposed through its interfaces
            // or base types unless they are added separately.
            return this.WithInstance(instance, instance.GetType());
        }

        public ApplicationConfigurator WithInstance<TService>(object instance)
        {
            return this.WithInstance(instance, typeof(TService));
        }

        public ApplicationConfigurator WithInstance(object instance, params Type[] serviceTypes)
        {
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }

            List<Type> types;
            if (!this.instances.TryGetValue(instance, out types))
            {
                this.instances.Add(instance, types = new List<Type>());
            }

            // Types are appended without removing duplicates; calling WithInstance<T> twice for
            // one instance lists T twice.
            types.AddRange(serviceTypes);
            return this;
        }

        public IServiceLocator Configure()
        {
            if (this.configured)
            {
                throw new InvalidOperationException("Already configured.");
            }

            ContainerBuilder containerBuilder = new ContainerBuilder();
            IContainer container = null;

            this.instances.Each((instance) => containerBuilder.RegisterInstance(instance.Key).As(instance.Value.ToArray()));
            // The delegate reads the captured local when resolved, so IContainer resolves to the
            // container assigned after Build below.
            containerBuilder.Register(context => container).As<IContainer>();
            containerBuilder.RegisterType<global::Shared.Storage.Sqlite.SqliteDatabaseProvider>().AsSelf().As<global::Shared.Storage.Sqlite.ISqliteDatabaseProvider>();
            this.bindComponents(containerBuilder);
            container = containerBuilder.Build();
            // The flag is set only after Build succeeds, so a Configure call that throws during
            // building may be retried.
            this.configured = true;
            // IServiceLocator must come from one of the assembly modules or instances; otherwise
            // Autofac's Resolve throws here.
            return container.Resolve<IServiceLocator>();
        }

        private bool configured;

        private void bindComponents(ContainerBuilder containerBuilder)
        {
            foreach (Assembly assembly in this.assemblies)
            {
                // Modules are registered in the order assemblies were added.
                containerBuilder.RegisterAssemblyModules(assembly);
            }
        }
    }
}
