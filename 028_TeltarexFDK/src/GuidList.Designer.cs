namespace Teltarex.FDK
{
    using System;

    internal static class GuidList
    {

        public const string guidFDKPkgString = "b5dd6db3-2fc0-4668-a425-b607daf91ef2";
        public const string guidFDKCmdSetString = "ef7f1973-5903-473e-81ec-b92c51bb79be";
        public const string guidAsfMenuGroupCmdSetString = "4d9998ad-7c6a-4e4e-9467-972823531fd9";

        /// <summary>
        /// Guid used to FDK Menu group.
        /// </summary>
        public static readonly Guid guidFDKCmdSet = new Guid(guidFDKCmdSetString);

        /// <summary>
        /// Guid used to Asf menu.
        /// </summary>
        public static readonly Guid guidAsfMenuGroupCmdSet = new Guid(guidAsfMenuGroupCmdSetString);

    }
};
