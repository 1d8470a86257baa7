/*
 * Holds the package and command-set GUID strings, the first equal to the package class's Guid
 * attribute, and parses the command-set string once into a static Guid.
 */
namespace Teltarex.VsIde.AvrStudio.Asf.Service
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using Teltarex.VsIde.AvrStudio.Asf.Service;

    static class GuidList
    {
        public const string guidAsf_ServicePkgString = "f837099c-a17e-402e-86bc-abc714b7dbaa";
        public const string guidAsf_ServiceCmdSetString = "fcb62487-4e04-4629-807c-472fcedd6357";

        public static readonly Guid guidAsf_ServiceCmdSet = new Guid(guidAsf_ServiceCmdSetString);
    };
}
