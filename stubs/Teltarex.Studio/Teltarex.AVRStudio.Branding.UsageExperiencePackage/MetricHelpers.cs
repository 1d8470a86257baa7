// Stand-in for the IDE (Teltarex Studio host): usage-experience helpers.
using System;
using System.Security.Cryptography;
using System.Text;

namespace Teltarex.AVRStudio.Branding.UsageExperiencePackage
{
    public static class MetricHelpers
    {
        /// <summary>An id that stays the same on one machine: a hash of the machine name.</summary>
        public static string GetMachineId()
        {
            using (MD5 md5 = MD5.Create())
            {
                return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName))).ToString();
            }
        }
    }
}
