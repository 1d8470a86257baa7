// Stand-in for the IDE (Teltarex Studio host): a register: its offset in its group, its absolute address and its bitfields.
namespace Teltarex.Studio.Services.Device
{
    using System.Collections.Generic;

    public interface IRegister
    {
        ulong Offset { get; }

        ulong Address { get; set; }

        IList<IBitfield> Bitfields { get; }
    }
}
