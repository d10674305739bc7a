// Stand-in for the framework's container registrations, handed on to
// Microsoft.Extensions.DependencyInjection: each builder adds its registrations to an IServiceCollection.
using Microsoft.Extensions.DependencyInjection;

namespace Solribex.Infraestrutura.Dependency
{
    public abstract class ContainerBuilder
    {
        public abstract void Register(IServiceCollection services);
    }

    public class ImmutableContainerBuilder : ContainerBuilder
    {
        private readonly ContainerBuilder[] builders = [];
        private readonly ContainerRegistration[] registrations = [];

        public ImmutableContainerBuilder(IEnumerable<ContainerBuilder> builders) => this.builders = [.. builders];

        public ImmutableContainerBuilder(IEnumerable<ContainerRegistration> registrations) => this.registrations = [.. registrations];

        protected static ContainerRegistration CreateTransient<T>() => new(typeof(T), ServiceLifetime.Transient);

        public override void Register(IServiceCollection services)
        {
            foreach (var builder in builders)
                builder.Register(services);
            foreach (var registration in registrations)
                registration.Register(services);
        }
    }

    public sealed class ContainerRegistration(Type type, ServiceLifetime lifetime, bool withAbstractions = false)
    {
        /// <summary>Also resolves the type by its base classes and interfaces.</summary>
        public ContainerRegistration WithAbstractions() => new(type, lifetime, true);

        internal void Register(IServiceCollection services)
        {
            services.Add(new ServiceDescriptor(type, type, lifetime));
            if (!withAbstractions)
                return;
            var abstractions = type.GetInterfaces().ToList();
            for (var baseType = type.BaseType; baseType != null && baseType != typeof(object); baseType = baseType.BaseType)
                abstractions.Add(baseType);
            foreach (var abstraction in abstractions)
                services.Add(new ServiceDescriptor(abstraction, provider => provider.GetRequiredService(type), lifetime));
        }
    }
}
