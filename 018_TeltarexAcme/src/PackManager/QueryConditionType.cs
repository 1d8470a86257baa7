namespace Acme.PackManager
{
    /// <summary>The component attributes a startup component is looked up by.</summary>
    public enum QueryConditionType
    {
        Class,
        Group,
        Version,
        TargetDeviceName
    }
}
