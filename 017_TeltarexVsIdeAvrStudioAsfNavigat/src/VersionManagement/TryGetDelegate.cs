namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.VersionManagement
{

    /// <summary>
    /// Try getting a member
    /// </summary>
    /// <typeparam name="T">Desired return type for the method</typeparam>
    /// <param name="t">Output of the method</param>
    /// <returns>Returns true if successful</returns>
    public delegate bool TryGetFunc<T>(out T t);
}
