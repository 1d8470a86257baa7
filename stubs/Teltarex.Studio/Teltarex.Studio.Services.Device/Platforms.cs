// Stand-in for the IDE (Teltarex Studio host): the device platforms.
namespace Teltarex.Studio.Services.Device
{
    public enum Platforms
    {
        AVR8,
        Avr32,
        Arm
    }
}
