namespace Teltarex.VsIde.AvrStudio.Asf.ActionBase.AppBuilder
{
    using System;
    using System.Collections.Generic;
    using Teltarex.VsIde.AvrStudio.Asf.ActionBase.Properties;

    /// <scope>Public</scope>
    /// <summary>
    /// Application builder context definition
    /// </summary>
    public static class AppBuilderContext
    {
        static AppBuilderContext()
        {
            // The context starts with no provider. Every action info that reaches through
            // CurrentProvider will fail until a provider id is set.
            _currentProvider = null;
            _currentProviderId = string.Empty;
            // Context properties share one process-wide dictionary, so a later SetPropertyValue
            // with the same key replaces the earlier value.
            _properties = new Dictionary<string, object>();
            _syncLock = new object();
        }
        // Fields
        private static IAppBuilderProvider _currentProvider;
        private static string _currentProviderId;
        private static IDictionary<string, object> _properties;
        private static object _syncLock;

        /// <scope>Public</scope>
        /// <summary>
        /// Gets or sets the current provider ID as a string value
        /// </summary>
        public static string CurrentProviderId
        {
            get
            {
                lock (_syncLock)
                {
                    return _currentProviderId;
                }
            }
            set
            {
                // Setting the same id again is a no-op, so the provider is not looked up a second
                // time.
                if (_currentProviderId != value)
                {
                    lock (_syncLock)
                    {
                        _currentProviderId = value;
                        // The provider is resolved while the id is updated under the lock, so
                        // readers see the id and the provider change together.
                        RefreshCurrentProvider();
                    }
                }
            }
        }

        /// <scope>Public</scope>
        /// <summary>
        /// Gets the current provider object.
        /// </summary>
        public static IAppBuilderProvider CurrentProvider
        {
            get
            {
                lock (_syncLock)
                {
                    return _currentProvider;
                }
            }
        }
        /// <scope>Public</scope>
        /// <summary>
        /// Gets the property value of a context property.
        /// </summary>
        /// <returns>Returns property content or an exception</returns>
        public static object GetPropertyValue(string propertyName)
        {
            // A missing key throws with the resource message filled in with the key name. Callers
            // that expect a missing key should use TryGetPropertyValue instead.
            if (_properties.ContainsKey(propertyName))
            {
                return _properties[propertyName];
            }

            throw new Exception(string.Format(Resources.PropertyNotFoundInAppbuilderContext, propertyName));
        }

        /// <scope>Public</scope>
        /// <summary>
        /// Gets the property value of a context property.
        /// </summary>
        /// <param name="propertyName">The string Key of the property</param>
        /// <param name="propertyValue">The returned value</param>
        /// <returns>Returns true or false based on the Success of the operation.</returns>
        public static bool TryGetPropertyValue(string propertyName, out object propertyValue)
        {
            return _properties.TryGetValue(propertyName, out propertyValue);
        }

        /// <scope>Public</scope>
        /// <summary>
        /// Sets the value of a context property. The property is identified using its key and added to current Dictionary of properties
        /// </summary>
        /// <param name="propertyName">Key of the added property</param>
        /// <param name="propertyValue">Value of the added property</param>
        public static void SetPropertyValue(string propertyName, object propertyValue)
        {
            // The indexer adds a new key or overwrites an existing one, so setting the same key
            // twice never throws.
            _properties[propertyName] = propertyValue;
        }

        private static void RefreshCurrentProvider()
        {
            // A null or empty id clears the provider instead of asking the registrar for it.
            if (string.IsNullOrEmpty(_currentProviderId))
            {
                _currentProvider = null;
            }
            else
            {
                // The provider comes from the object container by id. What happens for an
                // unregistered id depends on the container's Resolve.
                _currentProvider = AppBuilderProviderRegistrar.GetProvider(_currentProviderId);
            }
        }
    }
}
