// Stand-in for the IDE (Teltarex Studio host): the attributes a component query can test.
namespace Teltarex.Studio.Services.Pack
{
    public enum QueryConditionType
    {
        DEVICE,
        VENDOR,
        TOOLCHAIN,
        CLASS,
        GROUP,
        VERSION
    }
}
