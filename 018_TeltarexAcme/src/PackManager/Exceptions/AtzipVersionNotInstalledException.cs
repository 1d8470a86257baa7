using System;

namespace Acme.PackManager.Exceptions
{
    /// <summary>A component that the .atzip needs is installed in no version.</summary>
    public class AtzipVersionNotInstalledException : Exception
    {
        public AtzipVersionNotInstalledException(string message) : base(message)
        {
        }
    }
}
