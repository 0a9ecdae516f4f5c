// Stand-in for DryIoc: the container that resolves the app's services, pages and view models.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace DryIoc
{
    public interface IResolver
    {
        object Resolve(Type serviceType);
    }

    public interface IContainer : IResolver
    {
        void Register(Type serviceType, Type implementationType, IReuse reuse);

        void RegisterInstance(Type serviceType, object instance);
    }

    public static class Resolver
    {
        public static TService Resolve<TService>(this IResolver resolver)
        {
            return (TService)resolver.Resolve(typeof(TService));
        }
    }

    /// <summary>
    /// Registered services are made by their reuse (the last registration of a service type wins);
    /// a concrete class that nothing registered is made on demand, transient. A class is made with
    /// the constructor that has the most parameters the container can supply; an optional
    /// parameter it cannot supply gets its default value.
    /// </summary>
    public class Container : IContainer
    {
        private readonly Rules _rules;
        private readonly Dictionary<Type, Registration> _registrations = new Dictionary<Type, Registration>();

        public Container(Rules rules)
        {
            _rules = rules;
        }

        public void Register(Type serviceType, Type implementationType, IReuse reuse)
        {
            if (reuse == Reuse.Transient && _rules.ThrowOnRegisteringDisposableTransient
                && typeof(IDisposable).IsAssignableFrom(implementationType))
            {
                throw new ContainerException($"{implementationType} is disposable and registered as transient, so the container would never dispose it.");
            }
            lock (_registrations)
            {
                _registrations[serviceType] = new Registration(implementationType, reuse, null);
            }
        }

        public void RegisterInstance(Type serviceType, object instance)
        {
            lock (_registrations)
            {
                _registrations[serviceType] = new Registration(instance.GetType(), Reuse.Singleton, instance);
            }
        }

        public object Resolve(Type serviceType)
        {
            var registration = Find(serviceType);
            if (registration == null)
            {
                // Unregistered concrete types are made here, while DryIoc with its default rules
                // throws for a service that is not registered.
                return Create(serviceType);
            }
            if (registration.Reuse == Reuse.Transient)
            {
                return Create(registration.ImplementationType);
            }
            lock (registration)
            {
                if (registration.Instance == null)
                {
                    registration.Instance = Create(registration.ImplementationType);
                }
                return registration.Instance;
            }
        }

        private Registration Find(Type serviceType)
        {
            lock (_registrations)
            {
                return _registrations.TryGetValue(serviceType, out var registration) ? registration : null;
            }
        }

        private object Create(Type type)
        {
            var path = new HashSet<Type> { type };
            var constructor = FindConstructor(type, path);
            if (constructor == null)
            {
                throw new ContainerException($"Unable to resolve {type}: it is not registered and cannot be made from a constructor.");
            }
            var arguments = constructor.GetParameters()
                .Select(p => CanSupply(p.ParameterType, type, path) ? Resolve(p.ParameterType) : p.DefaultValue)
                .ToArray();
            try
            {
                return constructor.Invoke(arguments);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        private ConstructorInfo FindConstructor(Type type, HashSet<Type> path)
        {
            if (!type.IsClass || type.IsAbstract)
            {
                return null;
            }
            // This picks the widest constructor the container can fill, while DryIoc with its
            // default rules expects a single public constructor and throws when a type has
            // several.
            return type.GetConstructors()
                .OrderByDescending(c => c.GetParameters().Length)
                .FirstOrDefault(c => c.GetParameters().All(p => p.HasDefaultValue || CanSupply(p.ParameterType, type, path)));
        }

        /// <summary>
        /// A parameter of the type being made, or of one of its bases, is never supplied (a
        /// NavigationPage is made without a root page); neither is a type already being made.
        /// </summary>
        private bool CanSupply(Type parameterType, Type consumer, HashSet<Type> path)
        {
            // A type already being made is left unsupplied here, so its parameter takes its
            // default or a narrower constructor is chosen, while DryIoc reports a recursive
            // dependency as an error.
            if (parameterType.IsAssignableFrom(consumer) || path.Contains(parameterType))
            {
                return false;
            }
            if (Find(parameterType) != null)
            {
                return true;
            }
            return FindConstructor(parameterType, new HashSet<Type>(path) { parameterType }) != null;
        }

        private class Registration
        {
            public Registration(Type implementationType, IReuse reuse, object instance)
            {
                ImplementationType = implementationType;
                Reuse = reuse;
                Instance = instance;
            }

            public Type ImplementationType { get; }

            public IReuse Reuse { get; }

            public object Instance { get; set; }
        }
    }

    public class ContainerException : InvalidOperationException
    {
        public ContainerException(string message) : base(message)
        {
        }
    }
}
