/*
 * Holds the Id and DependsOn values of one ProjectRef element; as a struct, it is copied by value.
 */
namespace Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.ProjectData
{
    public struct ProjectReference
    {
        public string Id { get; set; }

        public string DependsOn { get; set; }
    }
}
