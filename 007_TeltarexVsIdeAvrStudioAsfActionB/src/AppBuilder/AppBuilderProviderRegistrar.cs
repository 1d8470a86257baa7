namespace Teltarex.VsIde.AvrStudio.Asf.ActionBase.AppBuilder
{
    using Teltarex.VsIde.AvrStudio.Asf.DataProvider.Logging;

    /// <scope>Public</scope>
    /// <summary>
    /// Defines AppBuilderObjectContainer utility functions for Actions and Datamodel.
    /// </summary>
    public static class AppBuilderProviderRegistrar
    {
        static AppBuilderProviderRegistrar()
        {
            _syncLock = new object();
        }
        private static object _syncLock;

        /// <scope>Public</scope>
        /// <summary>
        /// Gets the instance of the IAppBuilderprovider for the provided type
        /// </summary>
        /// <param name="providerType">Provider Type for which the instance has to be retrieved.</param>
        /// <returns>A instance of AppBuilder Provider or null is the instance is not found</returns>
        public static IAppBuilderProvider GetProvider(string providerType)
        {
            // The lookup goes straight to the container without taking this class's lock.
            return AppBuilderObjectContainer.Resolve<IAppBuilderProvider>(providerType);
        }

        /// <scope>Public</scope>
        /// <summary>
        /// Checks if the Instance of the provided type is registered.
        /// </summary>
        /// <param name="providerType">Provider Type to check if registered</param>
        /// <returns>Whether provider type is registered</returns>
        public static bool IsProviderRegistered(string providerType)
        {
            lock (_syncLock)
            {
                // The check runs under the same lock as registration, so it never sees a
                // registration that is only half done.
                return AppBuilderObjectContainer.IsRegistered<IAppBuilderProvider>(providerType);
            }
        }

        /// <scope>Public</scope>
        /// <summary>
        /// Registers an Instance of IAppBuilderProvider for storing in AppBuilderObjectContainer.
        /// </summary>
        /// <param name="provider">AppBuilder provider whose instance needs to be registered.</param>
        public static void RegisterProvider(IAppBuilderProvider provider)
        {
            lock (_syncLock)
            {
                // Registration is first-come: if a provider type is already registered, a later
                // provider with the same ProviderType is silently ignored and the first instance
                // stays.
                if (!AppBuilderObjectContainer.IsRegistered<IAppBuilderProvider>(provider.ProviderType))
                {
                    // The instance is stored under its ProviderType string, which is the key that
                    // AppBuilderContext.CurrentProviderId must match.
                    AppBuilderObjectContainer.RegisterInstance<IAppBuilderProvider>(provider, provider.ProviderType);
                }
            }
        }
    }
}
