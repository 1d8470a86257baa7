// Stand-in for the IDE (Teltarex Studio host): the named values a bitfield can take.
namespace Teltarex.Studio.Services.Device
{
    using System.Collections.Generic;

    public interface IValueGroup
    {
        IList<IValue> Value { get; }
    }
}
