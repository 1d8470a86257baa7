/*
 * Lists the kinds of element a module tree node can be, with None first.
 */
namespace Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule
{
    public enum ModuleElementType
    {
        None,
        Module,
        SelectByDevice,
        SelectByConfig,
        BsActivity,
        BoardPart
    }
}
