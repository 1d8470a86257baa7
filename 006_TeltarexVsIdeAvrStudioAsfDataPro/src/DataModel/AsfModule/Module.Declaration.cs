namespace Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule
{
    using global::Asf.Service.Interface;
    using Teltarex.Studio.Services;
    using Distribution;
    public partial class Module : IAsfModule
    {
    }
}
