/*
 * Applies each key/value pair of the dictionary as a token replacement to the project file text in
 * enumeration order, updating the caller's string through the ref parameter.
 */
using System.Collections.Generic;
using Microsoft.VisualStudio.Project;

namespace Fdk.Common
{
    public class FdkTokenProcessor
    {
        public static void PerformReplacementsInProjectFile(Dictionary<string,string> replacementDictionary, ref string projectFileContent)
        {
            var tp = new TokenProcessor();

            foreach (KeyValuePair<string, string> kvp in replacementDictionary)
                tp.ReplaceTokens(ref projectFileContent, new ReplacePairToken(kvp.Key, kvp.Value));
        }
    }
}
