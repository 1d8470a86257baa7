// Stand-in for the IDE (Teltarex Studio host): a register group (fuses, lockbits, a peripheral's registers) with nested groups.
namespace Teltarex.Studio.Services.Device
{
    using System.Collections.Generic;

    public interface IRegisterGroup
    {
        string Name { get; }

        ulong Address { get; }

        IList<IRegister> Registers { get; }

        IList<IRegisterGroup> RegisterGroups { get; }
    }
}
