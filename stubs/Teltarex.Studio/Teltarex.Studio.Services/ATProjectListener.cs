// Stand-in for the IDE (Teltarex Studio host): base of the MEF-exported listeners the host calls on project events.
namespace Teltarex.Studio.Services
{
    public abstract class ATProjectListener
    {
        /// <summary>Called by the host after a project's device was changed.</summary>
        public virtual void OnDeviceChanged(DeviceChangedEventArgs args)
        {
        }

        /// <summary>Called by the host after a project was upgraded.</summary>
        public virtual void OnAfterProjectUpgrade(ProjectUpgradeEventArgs args)
        {
        }
    }
}
