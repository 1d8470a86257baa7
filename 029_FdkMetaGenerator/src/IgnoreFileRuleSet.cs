using System.Collections.Generic;
using System.Linq;

namespace Fdk.MetaGenerator
{
    /// <summary>
    /// Represents the ignore file rule set class 
    /// </summary>
    public class IgnoreFileRuleSet
    {
        /// <summary>
        /// Represents the ignore file rule
        /// </summary>
        private readonly IEnumerable<IgnoreFileRule> _rules;
        
        /// <summary>
        /// Initializes a new instance of IgnoreFileRuleSet class.
        /// </summary>
        /// <param name="rules"></param>
        public IgnoreFileRuleSet(IEnumerable<IgnoreFileRule> rules)
        {
            _rules = rules;
        }

        /// <summary>
        /// Whether any of the rules ignores the given file
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public bool Execute(string filePath)
        {
            // A file is ignored if any rule matches, and the rules stop being checked at the first
            // match; an empty rule set ignores nothing.
            return _rules.Any(rule => rule.Execute(filePath));
        }
    }
}
