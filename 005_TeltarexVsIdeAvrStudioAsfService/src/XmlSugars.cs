/*
 * Extension methods that return an attribute's or element's text, or the supplied default when the
 * node is null; the result is object, so callers convert it with ToString.
 */
namespace Teltarex.VsIde.AvrStudio.Asf.Service
{
  using System.Xml.Linq;

  public static class XmlSugars
  {
    public static object GetValueOrDefault(this XAttribute input, object defaultVal)
    {
        if (input != null)
        {
            return input.Value;
        }
        else
        {
            return defaultVal;
        }
    }

    public static object GetValueOrDefault(this XElement input, object defaultVal)
    {
        if (input != null)
        {
            return input.Value;
        }
        else
        {
            return defaultVal;
        }
    }
  }
}
