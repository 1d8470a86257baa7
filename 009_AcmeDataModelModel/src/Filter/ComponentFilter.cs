/*
 * Turns a reference to another component into a filter result. A resolved component, which may be
 * null, is wrapped and its resolution is delegated to it. The attribute dictionary is used only to
 * name the missing component in the error log.
 */
using System.Collections.Generic;
using System.Text;
using Acme.Utils.AcmeDebugStatus;

namespace Acme.DataModel.Model.Filter
{
    public class ComponentFilter : IFilter
    {
        private readonly AcmeComponent _acmeComponent;
        private readonly Dictionary<string, string> _attribDic;
        public ComponentFilter(AcmeComponent acmeComponent, Dictionary<string, string> attribDic)
        {
            _acmeComponent = acmeComponent;
            _attribDic = attribDic;
        }

        /// <summary>
        /// Attribute keys recognised as component terms. A new list is built on each get.
        /// </summary>
        public static List<string> Terms
        {
            get { return new List<string>() { "Cclass", "Cgroup", "Csub", "Cvariant", "Cversion", "Cvendor" }; }
        }

        public bool Resolve()
        {
            // Logging runs first, so the "missing" error is written before false is returned.
            Log();
            if (_acmeComponent == null)
            {
                return false;
            }

            return _acmeComponent.ResolveComponent();
        }

        private void Log()
        {
            if (_acmeComponent == null)
            {
                AcmeStatusInfoLogger.Error($"Component \"{GetString()}\" is missing");
            }
        }

        private string GetString()
        {
            StringBuilder strB = new StringBuilder();
            foreach (var attr in _attribDic)
            {
                // Each pair is written as "Key:Value " with a trailing space, in the dictionary's
                // enumeration order.
                strB.Append($"{attr.Key}:{attr.Value} ");
            }

            return strB.ToString();
        }
    }
}
