/*
 * Keeps the text after the last slash, so "refs/tags/v1" gives "v1" and a name without a slash
 * comes back whole.
 */
namespace Asf.SourceControlManager.Helpers
{
    using System;
    using Asf.SourceControlManager.BaseClasses;

    public static class StringHelper
    {
        public static string GetNameFromCanonicalName(this string input)
        {
            int slashIndex = input.LastIndexOf("/");
            return input.Substring(slashIndex + 1);
        }
    }
}
