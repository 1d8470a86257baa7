namespace Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule
{
    using global::Asf.Service.Interface;
    using Teltarex.Studio.Services;
    using Distribution;
    using Utils;
    public partial class Module : IAsfModule
    {
    }
}
