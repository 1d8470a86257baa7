// Stand-in for the IDE (Teltarex Studio host): a programming/debugging interface a tool offers.
namespace Teltarex.Studio.Services.Tool
{
    public interface IProgDbgInterface
    {
        string Name { get; }
    }
}
