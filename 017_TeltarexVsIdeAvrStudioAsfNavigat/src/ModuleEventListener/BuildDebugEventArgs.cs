using Teltarex.VsIde.AvrStudio.Asf.Navigator.VersionManagement;

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleEventListener
{
    /// <summary>
    /// Kinds of build and debug events raised to listeners. Build events come as a begin and done
    /// pair, and debug events as a start and stop pair, so a listener can treat the span between
    /// each pair as busy.
    /// </summary>
    public enum BuildDebugEventType
    {
        /// <summary>
        /// Raised before a build starts; a matching BuildDone follows when the build finishes.
        /// </summary>
        BuildBegin,
        /// <summary>
        /// Raised when a build finishes, whether or not it succeeded.
        /// </summary>
        BuildDone,
        /// <summary>
        /// Raised when a debug session starts; StopDebug closes the span.
        /// </summary>
        StartDebug,
        /// <summary>
        /// Raised when the debug session ends.
        /// </summary>
        StopDebug
    }

    /// <summary>
    /// Defines event type definitions associated with Configuration Management for
    /// all modules within ASF Version Management Service.
    /// </summary>
    public enum ModuleEventType
    {
        /// <summary>
        /// A project was added to the solution
        /// </summary>
        ProjectAdded,

        /// <summary>
        /// A project was renamed
        /// </summary>
        ProjectRenamed,

        /// <summary>
        /// A project unloaded due to source control
        /// </summary>
        ProjectUnloaded,

        /// <summary>
        /// A project was deleted
        /// </summary>
        ProjectDeleted,

        /// <summary>
        /// A project was reloaded
        /// </summary>
        ProjectReloaded,

        /// <summary>
        /// The number of modules defined by the project's downloaded distribution
        /// were changed.
        /// </summary>
        ModulesAddedOrRemoved,

        /// <summary>
        /// An example project was created.
        /// </summary>
        ExampleProjectCreated,

        /// <summary>
        /// The active solution was changed.
        /// </summary>
        SolutionOpened,

        /// <summary>
        /// The active solution has been closed
        /// </summary>
        SolutionClosed,

        /// <summary>
        /// ModuleSelection actions were changed via Asf Version Management Service.
        /// </summary>
        ModulesAddedOrRemovedViaService,

        /// <summary>
        /// ModuleSelection actions were added via board modules resetting
        /// </summary>
        BoardModulesAdded,

        /// <summary>
        /// An event occurs when a configuration value is changed
        /// </summary>
        CustomOptionChanged
    }

}
