// Stand-in for Caliburn.Micro's IoC and SimpleContainer, written from the program's calls (not from
// Caliburn's sources): singletons built by constructor injection, and the static IoC entry that the
// bootstrapper points at the container.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Caliburn.Micro
{
    /// <summary>
    /// Set by BootstrapperBase when the application starts, from its GetInstance,
    /// GetAllInstances and BuildUp.
    /// </summary>
    public static class IoC
    {
        public static Func<Type, string, object> GetInstance;
        public static Func<Type, IEnumerable<object>> GetAllInstances;
        public static Action<object> BuildUp;

        public static T Get<T>()
        {
            return (T)GetInstance(typeof(T), null);
        }
    }

    public class SimpleContainer
    {
        private readonly List<Registration> registrations = new List<Registration>();

        /// <summary>
        /// Registers one instance of TImplementation, built on its first request, for TService.
        /// </summary>
        public void Singleton<TService, TImplementation>() where TImplementation : TService
        {
            registrations.Add(new Registration { Service = typeof(TService), Implementation = typeof(TImplementation) });
        }

        /// <summary>
        /// The instance registered for the service, or null when none is; the key is not used, as
        /// nothing is registered under a key.
        /// </summary>
        public object GetInstance(Type service, string key)
        {
            Registration registration = registrations.Find(r => r.Service == service);
            return registration == null ? null : Resolve(registration);
        }

        public IEnumerable<object> GetAllInstances(Type service)
        {
            return registrations.Where(r => r.Service == service).Select(Resolve).ToList();
        }

        /// <summary>
        /// Sets each public settable property of the instance whose type is a registered service.
        /// </summary>
        public void BuildUp(object instance)
        {
            foreach (PropertyInfo property in instance.GetType().GetProperties())
            {
                if (property.GetSetMethod() != null && registrations.Any(r => r.Service == property.PropertyType))
                {
                    property.SetValue(instance, GetInstance(property.PropertyType, null));
                }
            }
        }

        private object Resolve(Registration registration)
        {
            lock (registration)
            {
                if (registration.Instance == null)
                {
                    registration.Instance = Create(registration.Implementation);
                }
                return registration.Instance;
            }
        }

        /// <summary>
        /// Builds the type through its constructor with the most parameters, each one taken from
        /// the container (null when not registered).
        /// </summary>
        private object Create(Type type)
        {
            ConstructorInfo constructor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).First();
            object[] arguments = constructor.GetParameters().Select(p => GetInstance(p.ParameterType, null)).ToArray();
            return constructor.Invoke(arguments);
        }

        private class Registration
        {
            public Type Service;
            public Type Implementation;
            public object Instance;
        }
    }
}
