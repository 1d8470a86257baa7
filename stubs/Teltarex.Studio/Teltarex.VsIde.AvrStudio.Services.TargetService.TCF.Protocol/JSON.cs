// Stand-in for the IDE (Teltarex Studio host): the TCF protocol's JSON reader, handed on to Newtonsoft.Json.
namespace Teltarex.VsIde.AvrStudio.Services.TargetService.TCF.Protocol
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using Newtonsoft.Json.Linq;

    public static class JSON
    {
        /// <summary>
        /// Reads a sequence of JSON values, each ended by a NUL byte. Objects become Dictionary&lt;string, object&gt;,
        /// arrays object[], integers long.
        /// </summary>
        public static object[] ParseSequence(byte[] data)
        {
            return Encoding.UTF8.GetString(data).Split('\0').Where(s => s.Trim().Length > 0)
                .Select(s => ToObject(JToken.Parse(s))).ToArray();
        }

        private static object ToObject(JToken token)
        {
            switch (token)
            {
                case JObject o:
                    return o.Properties().ToDictionary(p => p.Name, p => ToObject(p.Value));
                case JArray a:
                    return a.Select(ToObject).ToArray();
                default:
                    return ((JValue)token).Value;
            }
        }
    }
}
