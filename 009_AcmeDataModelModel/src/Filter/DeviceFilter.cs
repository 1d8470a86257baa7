/*
 * Matches device attributes from the document against IDeviceDetails, comparing the properties it
 * looks up by name through reflection.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using Acme.Utils.AcmeDebugStatus;

namespace Acme.DataModel.Model.Filter
{
    public class DeviceFilter : IFilter
    {
        private readonly IDeviceDetails _deviceDetails;
        private readonly Dictionary<string, string> _attributeDic;

        public DeviceFilter(Dictionary<string, string> attrDictionary,
             IDeviceDetails deviceSummary)
        {
            _attributeDic = attrDictionary;
            _deviceDetails = deviceSummary;
        }

        public static List<string> Terms
        {
            // These names match the IDeviceDetails properties, so each one can be found by
            // reflection.
            get { return new List<string>() { "Dname", "Dfamily", "DsubFamily", "Dvariant", "Dcore", "Dvendor", "Dfpu", "Dmpu", "Dendian", "Pname" }; }
        }

        public bool Resolve()
        {
            var deviceType = _deviceDetails.GetType();
            bool isResolved = true;

            // Every pair must match. An empty dictionary therefore resolves to true. Evaluation
            // stops at the first key that fails.
            foreach (var kvp in _attributeDic)
            {
                // The lookup uses the runtime type of the details object, and the property name
                // must match the key exactly, case included.
                var propertyInfo = deviceType.GetProperty(kvp.Key);
                if (propertyInfo == null)
                {
                    isResolved = false;
                    break;
                }

                // The property is cast to string, so any property found here must be string-typed.
                string attributeValue = (string)propertyInfo.GetValue(_deviceDetails);

                // Values are compared ignoring case. For example, a term Dcore "cortex-m0+"
                // matches a device Dcore of "Cortex-M0+". A null or empty device value never
                // matches.
                if ((string.IsNullOrEmpty(attributeValue)) || !attributeValue.Equals(kvp.Value, System.StringComparison.InvariantCultureIgnoreCase))
                {
                    isResolved = false;
                    break;
                }
            }

            // The terms are logged at Info level after evaluation, whether or not they matched.
            Log();
            return isResolved;
        }

        private void Log()
        {
            StringBuilder sb = new StringBuilder();
            foreach (var kvp in _attributeDic)
            {
                sb.Append($"{kvp.Key}:{kvp.Value} ");
            }

            AcmeStatusInfoLogger.Info($"Device terms- \"{sb.ToString()}\"");
        }
    }
}
