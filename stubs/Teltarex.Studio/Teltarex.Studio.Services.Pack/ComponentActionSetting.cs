// Stand-in for the IDE (Teltarex Studio host): options of a component update.
namespace Teltarex.Studio.Services.Pack
{
    public class ComponentActionSetting
    {
    }
}
