// Stand-in for the IDE (Teltarex Studio host): a bitfield of a register and its named values.
namespace Teltarex.Studio.Services.Device
{
    public interface IBitfield
    {
        string Name { get; }

        IValueGroup Values { get; }
    }
}
