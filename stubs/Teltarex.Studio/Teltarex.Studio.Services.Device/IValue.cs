// Stand-in for the IDE (Teltarex Studio host): a named value of a bitfield.
namespace Teltarex.Studio.Services.Device
{
    public interface IValue
    {
        string Name { get; }
    }
}
