// Stand-in for the IDE (Teltarex Studio host): a named group of device properties.
namespace Teltarex.Studio.Services.Device
{
    using System.Collections.Generic;

    public interface IPropertyGroup
    {
        string Name { get; }

        IEnumerable<IProperty> Properties { get; }
    }
}
