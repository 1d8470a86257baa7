namespace Teltarex.VsIde.AvrStudio.Asf.ActionBase.AppBuilder
{
    using System;
    using System.Collections.Generic;

    /// <scope>Public</scope>
    /// <summary>
    /// Holds the instances registered for the AppBuilder, each under its type and a key.
    /// </summary>
    public static class AppBuilderObjectContainer
    {
        private static readonly Dictionary<Tuple<Type, string>, object> _instances = new Dictionary<Tuple<Type, string>, object>();

        /// <summary>
        /// Gets the instance registered under the key, or null when there is none.
        /// </summary>
        public static T Resolve<T>(string key) where T : class
        {
            lock (_instances)
            {
                object instance;
                return _instances.TryGetValue(Tuple.Create(typeof(T), key), out instance) ? (T)instance : null;
            }
        }

        /// <summary>
        /// Checks whether an instance is registered under the key.
        /// </summary>
        public static bool IsRegistered<T>(string key)
        {
            lock (_instances)
            {
                return _instances.ContainsKey(Tuple.Create(typeof(T), key));
            }
        }

        /// <summary>
        /// Registers the instance under the key, replacing an earlier one.
        /// </summary>
        public static void RegisterInstance<T>(T instance, string key)
        {
            lock (_instances)
            {
                _instances[Tuple.Create(typeof(T), key)] = instance;
            }
        }
    }
}
