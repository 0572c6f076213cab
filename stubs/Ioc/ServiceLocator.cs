// Stands in for the maker's service locator (Oblatix.ManicTime.Shared.Ioc), backed by the Autofac container.
using Autofac;

namespace Oblatix.ManicTime.Shared.Ioc
{
    public interface IServiceLocator
    {
        T Resolve<T>();
    }

    public class AutofacServiceLocator : IServiceLocator
    {
        private readonly ILifetimeScope scope;

        public AutofacServiceLocator(ILifetimeScope scope)
        {
            this.scope = scope;
        }

        public T Resolve<T>() => scope.Resolve<T>();
    }
}
