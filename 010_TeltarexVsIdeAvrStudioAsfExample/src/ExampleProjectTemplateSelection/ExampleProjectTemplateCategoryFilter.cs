namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection
{
    /// <summary>
    /// Search category filter
    /// </summary>
    [System.Flags]
    public enum ExampleProjectTemplateCategoryFilter
    {
        /// <summary>
        /// Displays nothing
        /// </summary>
        None = 0x00,
        /// <summary>
        /// Display Driver templates only
        /// </summary>
        Drivers = 0x01,
        /// <summary>
        /// Display components templates only
        /// </summary>
        Components = 0x02,
        /// <summary>
        /// Display services templates only
        /// </summary>
        Services = 0x04,
        /// <summary>
        /// Display Applications templates only
        /// </summary>
        Applications = 0x08,
        /// <summary>
        /// Display all templates
        /// </summary>
        All = 0x10
    }
}
