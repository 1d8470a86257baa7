// Stand-in for the IDE (Teltarex Studio host): the static access point to the IDE's services.
using System;
using System.Collections.Generic;
using Teltarex.Studio.Extensibility.Toolchain;
using Teltarex.Studio.Services.Device;

namespace Teltarex.Studio.Services
{
    public static class ATServiceProvider
    {
        private static readonly Dictionary<Type, object> services = new Dictionary<Type, object>
        {
            { typeof(SStatusReportService), new StatusReportService() }
        };

        /// <summary>The host registers each service under its service type.</summary>
        public static void AddService(Type serviceType, object service)
        {
            services[serviceType] = service;
        }

        public static I GetService<S, I>() where I : class
        {
            object service;
            return services.TryGetValue(typeof(S), out service) ? service as I : null;
        }

        public static IStatusReportService StatusService => GetService<SStatusReportService, IStatusReportService>();

        public static IToolchainService ToolchainService => GetService<IToolchainService, IToolchainService>();

        public static IDeviceInfoService DeviceService => GetService<SDeviceInfoService, IDeviceInfoService>();

        public static IDialogService DialogService => GetService<SDialogService, IDialogService>();
    
        public static Pack.IPackService PackService => GetService<Pack.SPackService, Pack.IPackService>();

        public static IStudioInfoService StudioInfoService => GetService<SStudioInfoService, IStudioInfoService>();

        public static IStartPageMRUListService StartPageMRUListService => GetService<SStartPageMRUListService, IStartPageMRUListService>();
}
}
