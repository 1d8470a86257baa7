// Stand-in for the IDE (Teltarex Studio host): the features a device supports; callers test single bits.
namespace Teltarex.Studio.Services.Device
{
    using System;

    [Flags]
    public enum FeatureTypes
    {
        None = 0,
        Debugging = 1,
        CustomProgramCounter = 2,
        FlashBanking = 4,
        DebuggingWithCustomProgramCounter = 8,
        DebuggingNoInterrupts = 16,
        ConfigurableUpdiPin = 32,
        HighVoltageActivationForUPDI = 64
    }
}
