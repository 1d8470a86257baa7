/*
 * Adds XElement.AddRange, which appends each given element to the source in enumeration order.
 */
#region Using directives

using System.Collections.Generic;
using System.Xml.Linq;

#endregion

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.VersionManagement.ConversionLog
{
    public static class Extensions
    {
        public static void AddRange(this XElement source, IEnumerable<XElement> elements)
        {
            foreach (var element in elements)
            {
                source.Add(element);
            }
        }
    }
}
