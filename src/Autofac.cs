/*
 * Builds one Autofac container from Register attributes on classes. The static Container property
 * is set once, by scanning every type in this assembly. An attribute without a key registers the
 * class as that service. An attribute with a key registers it under that key, so callers must use
 * ResolveKeyed with the same key.
 */
using System;
using System.Reflection;

namespace Autofac
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RegisterAttribute : Attribute
    {
        public RegisterAttribute(Type service, object key = null)
        {
            Service = service;
            Key = key;
        }

        public Type Service { get; }

        public object Key { get; }
    }

    public static class DependencyInjection
    {
        /// <summary>
        /// 由程序中各类型的Register特性构建一次
        /// </summary>
        public static IContainer Container { get; } = Build();

        private static IContainer Build()
        {
            var builder = new ContainerBuilder();
            foreach (var type in typeof(DependencyInjection).Assembly.GetTypes())
            {
                foreach (var register in type.GetCustomAttributes<RegisterAttribute>())
                {
                    // Each attribute adds its own registration, so a class carrying two
                    // attributes, such as ContainerControlFactory, is registered twice.
                    var registration = builder.RegisterType(type);
                    if (register.Key == null)
                    {
                        registration.As(register.Service);
                    }
                    else
                    {
                        registration.Keyed(register.Key, register.Service);
                    }
                }
            }
            return builder.Build();
        }
    }
}
