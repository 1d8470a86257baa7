/*
 * Matches the toolchain term against the selected project's "Compiler" property.
 */
using System.Collections.Generic;
using System.Text;
using Acme.Utils;
using Acme.Utils.AcmeDebugStatus;

namespace Acme.DataModel.Model.Filter
{
    public class ToolChainFilter : IFilter
    {
        private readonly Dictionary<string, string> _attribDic;

        public ToolChainFilter(Dictionary<string, string> attribDic)
        {
            _attribDic = attribDic;
        }

        public static List<string> Terms
        {
            // Only Tcompiler is read by Resolve.
            get { return new List<string>() { "Tcompiler", "Toutput" }; }
        }

        public bool Resolve()
        {
            Log();
            // The property of the currently selected project is read each time Resolve is called.
            string projName = DteProjectUtils.GetProjectProperty(AcmeProjectUtils.GetSelectedProject().Project, "Compiler");

            // The dictionary must contain a Tcompiler key. The comparison is case-sensitive
            // against the upper-cased project value, so the term must already be upper case to
            // match.
            if (_attribDic["Tcompiler"] == projName.ToUpper())
            {
                return true;
            }

            return false;
        }

        private void Log()
        {
            StringBuilder strB = new StringBuilder();
            foreach (var attr in _attribDic)
            {
                strB.Append($"{attr.Key}:{attr.Value} ");
            }

            AcmeStatusInfoLogger.Info($"ToolChain terms- \"{strB.ToString()}\"");
        }
    }
}
