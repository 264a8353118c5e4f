using System;
using System.Collections.Generic;

namespace quicken {
    /// <summary>
    /// Global registry holding at most one service per type, keyed by the type it was registered
    /// under.
    /// </summary>
    public static class ServiceLocator {
        private static Dictionary<Type, IService> services = new Dictionary<Type, IService>();

        /// <summary>
        /// Empties the registry, dropping every registered service.
        /// </summary>
        public static void Initiailze() {
            services = new Dictionary<Type, IService>();
        }

        /// <summary>
        /// Registers the service under T; a service already registered under T is replaced.
        /// </summary>
        public static void Register<T>(T service) where T : IService {
            services[typeof(T)] = service;
        }

        public static void Unregister<T>() where T : IService {
            services.Remove(typeof(T));
        }

        /// <summary>
        /// Returns the service registered under T, or default (null) when there is none.
        /// </summary>
        public static T Get<T>() where T : IService {
            if (services.TryGetValue(typeof(T), out IService service)) {
                return (T)service;
            }
            return default;
        }

        public static bool Available<T>() where T : IService {
            return services.ContainsKey(typeof(T));
        }
    }
}
