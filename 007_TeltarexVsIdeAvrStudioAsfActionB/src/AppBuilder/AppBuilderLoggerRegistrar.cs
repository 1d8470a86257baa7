namespace Teltarex.VsIde.AvrStudio.Asf.ActionBase.AppBuilder
{
    using Teltarex.VsIde.AvrStudio.Asf.DataProvider.Logging;

    /// <scope>Public</scope>
    /// <summary>
    /// Registers the loggers of the AppBuilder in AppBuilderObjectContainer, as AppBuilderProviderRegistrar does for providers.
    /// </summary>
    public static class AppBuilderLoggerRegistrar
    {
        private static readonly object _syncLock = new object();

        /// <summary>
        /// Registers the logger under its type; a logger already registered under that type stays.
        /// </summary>
        public static void RegisterLogger(string loggerType, IAvrSoftwareFrameworkLogger logger)
        {
            lock (_syncLock)
            {
                if (!AppBuilderObjectContainer.IsRegistered<IAvrSoftwareFrameworkLogger>(loggerType))
                {
                    AppBuilderObjectContainer.RegisterInstance<IAvrSoftwareFrameworkLogger>(logger, loggerType);
                }
            }
        }
    }
}
