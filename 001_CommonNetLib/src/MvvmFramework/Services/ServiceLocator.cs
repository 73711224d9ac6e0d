using System;
using System.Collections.Generic;

namespace CommonNetLib.MvvmFramework.Services
{
    /// <summary>
    /// One instance per interface. Views register on every construction, so registering the
    /// same implementation again keeps the instance already made; another implementation replaces it.
    /// </summary>
    public static class ServiceLocator
    {
        private static readonly Dictionary<Type, object> Singletons = new Dictionary<Type, object>();

        public static void RegisterSingleton<TInterface, TImplementation>() where TImplementation : TInterface, new()
        {
            lock (Singletons)
            {
                if (!Singletons.TryGetValue(typeof(TInterface), out object instance) || instance.GetType() != typeof(TImplementation))
                {
                    Singletons[typeof(TInterface)] = new TImplementation();
                }
            }
        }

        public static T Resolve<T>()
        {
            lock (Singletons)
            {
                return (T)Singletons[typeof(T)];
            }
        }
    }
}
