// Stand-in for the IDE (Teltarex Studio host): a named device property.
namespace Teltarex.Studio.Services.Device
{
    public interface IProperty
    {
        string Name { get; }

        string Value { get; }
    }
}
