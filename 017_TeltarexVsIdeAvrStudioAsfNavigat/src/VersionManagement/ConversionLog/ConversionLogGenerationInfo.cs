/*
 * Carries plain public fields with the version texts and the date and time strings for a log; each
 * starts null.
 */
namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.VersionManagement.ConversionLog
{
    /// <summary>
    /// Conversion Log Generation Info
    /// </summary>
    public class ConversionLogGenerationInfo
    {
        public string RevertVersionText;
        public string UpdateVersionText;
        public string ConversionDateAttributeText;
        public string ConversionTimeAttributeText;
    }
}
