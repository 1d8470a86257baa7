#region Using directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionGroup;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule;
using Teltarex.VsIde.AvrStudio.Utils;

#endregion

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.VersionManagement.ConversionLog
{
    public class ConversionLogGenerator
    {
        /// <summary>
        /// The resource name is this class's namespace plus the file name, so moving the class to
        /// another namespace breaks the lookup unless the embedded resource moves with it.
        /// </summary>
        private static readonly string ReportResourceXslTemplate = typeof(ConversionLogGenerator).Namespace + ".AsfConversionLog.xslt";

        /// <summary>
        /// Generate e HTML report using the XML and XSLT template files
        /// </summary>
        /// <param name="conversionElement">Xml logging data</param>
        /// <param name="conversionLogDir">
        /// Absolute path of the directory where the log should be written
        /// </param>
        /// <returns>True if report has been generated successfully; otherwise false</returns>
        public static bool GenerateReport(XElement conversionElement, string conversionLogDir)
        {
            try
            {
                // The stylesheet instruction points to a relative file name, so the XML and the
                // XSLT have to sit in the same directory for a browser to render the report.
                var xml = new XDocument(
                    new XProcessingInstruction("xml-stylesheet", string.Format("type='text/xsl' href='{0}'",
                        "ConversionLog.xslt")));

                // Generate a Xml log for debugging purpose
                xml.Add(conversionElement);

                // Save Xml in the same directory as the Report
                SaveXmlReport(xml, conversionLogDir);

                //// Extract the Xslt file from embedded resources and write it to a physical file in the root package installation folder
                ExtractXSLTemplate(conversionLogDir);
                // Every failure is rethrown, so callers get either true or an exception and never
                // false.
                return true;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Grouping the conversion Log
        /// </summary>
        /// <param name="conversionLogInfo"></param>
        /// <returns> Xml element with conversion log </returns>
        public static XElement GetConversionElement(ConversionLogGenerationInfo conversionLogInfo)
        {
            // Builds the root element, which holds the title, the version subtitles and the date
            // and time stamped when the logger was created.
            var element = new XElement("conversion");
            element.Add(new XAttribute("conversiontitle", "Upgrade Report - Teltarex Software Framework Upgrade Log"));
            element.Add(new XAttribute("subtitle1", "Upgrading Modules From"));
            element.Add(new XAttribute("subtitle2", "to"));
            element.Add(new XAttribute("date", conversionLogInfo.ConversionDateAttributeText));
            element.Add(new XAttribute("time", conversionLogInfo.ConversionTimeAttributeText));
            return element;
        }

        public static XElement GetGeneralElement()
        {
            return new XElement("general");
        }

        public static XElement GetGeneralLogElement(string text)
        {
            // Each log entry gets its own timestamp in local time, with dashes instead of colons,
            // for example 03-07-2024 14-05-09.
            return new XElement("log", new XElement("message", text),
                new XAttribute("timestamp", DateTime.Now.ToString("MM-dd-yyyy HH-mm-ss")));
        }

        /// <summary>
        /// Add the list of missing modules in the log
        /// </summary>
        /// <param name="missingModules"></param>
        /// <returns> Xml of missing modules </returns>
        public static XElement GetMissingModulesElement(IEnumerable<Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule.Module> missingModules)
        {
            // An empty module sequence still produces an element, with no module children.
            var element = new XElement("missingmodules");
            element.Add(new XAttribute("name", "Missing Modules"));
            foreach (var module in missingModules)
            {
                var childElement = new XElement("module");
                childElement.Add(new XAttribute("name", module.Caption));
                element.Add(childElement);
            }
            return element;
        }

        /// <summary>
        /// Write the revert information in the log
        /// </summary>
        /// <param name="conversionLogInfo"></param>
        /// <returns>Xml string</returns>
        public static XElement GetRevertElement(ConversionLogGenerationInfo conversionLogInfo)
        {
            var element = new XElement("revert");
            element.Add(new XAttribute("versiontext", conversionLogInfo.RevertVersionText));
            element.Add(new XAttribute("description", "Reverting from version"));
            return element;
        }

        /// <summary>
        /// Write the Update to conversion log
        /// </summary>
        /// <param name="conversionLogGenerationInfo"></param>
        /// <returns>Xml string</returns>
        public static XElement GetUpdateElement(ConversionLogGenerationInfo conversionLogGenerationInfo)
        {
            var element = new XElement("update");
            element.Add(new XAttribute("versiontext", conversionLogGenerationInfo.UpdateVersionText));
            element.Add(new XAttribute("description", "Upgrading to version"));
            return element;
        }

        /// <summary>
        /// Get the module addition/removal info for conversion log
        /// </summary>
        /// <param name="executionEntities"></param>
        /// <returns>Xml string</returns>
        public static IList<XElement> GetModuleInfoElements(IEnumerable<ModuleSelectionActionGroupInfo> executionEntities)
        {
            IList<XElement> moduleInfoElements = new List<XElement>();
            // Modules that have no actions are skipped, so a module only shows up in the report if
            // it has at least one action.
            if (executionEntities.Any())
            {
                foreach (var module in executionEntities)
                {
                    if (module.Actions.Count > 0)
                    {
                        var xModuleInfo = new XElement("moduleinfo");
                        xModuleInfo.Add(new XAttribute("name", module.DisplayName));

                        module.Actions.ForEach(operationActionElement =>
                        {
                            var action = new XElement("action");
                            action.Add(new XAttribute("description", operationActionElement.ActionDescription));
                            // Result and result text are written from each action's log, so an
                            // action whose Log or StatusDescription is null throws here.
                            action.Add(new XAttribute("result", operationActionElement.Log.Status.ToString()));
                            action.Add(new XAttribute("resulttext", operationActionElement.Log.StatusDescription.ToString()));
                            xModuleInfo.Add(action);
                        });
                        moduleInfoElements.Add(xModuleInfo);
                    }
                }
            }
            return moduleInfoElements;
        }

        /// <summary>
        /// Save the Xml report file to a specific location
        /// </summary>
        /// <param name="conversionElement"> Xml logging data </param>
        /// <param name="reportOutputPath">
        /// Absolute path where the report should be generated
        /// </param>
        private static void SaveXmlReport(XDocument conversionElement, string reportOutputPath)
        {
            // The file name is fixed, so each save overwrites the previous report in that
            // directory.
            string path = Path.Combine(reportOutputPath, "ConversionLog.xml");
            conversionElement.Save(path);
        }

        /// <summary>
        /// Extract an XSL template file from processor embedded resources
        /// and write it to a destination file at the root package installation directory
        /// </summary>
        /// <param name="directoryName">Destination directory</param>
        private static void ExtractXSLTemplate(string directoryName)
        {
            string filePath = Path.Combine(directoryName, "ConversionLog.xslt");
            // A missing resource comes back as null rather than throwing, so the check below turns
            // it into an explicit error.
            using (Stream xslResourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(ReportResourceXslTemplate))
            {
                if (xslResourceStream == null)
                {
                    throw new Exception("Could not obtain XSL transform for Report Generation");
                }
                // FileMode.Create truncates any stylesheet that is already there.
                using (var writeStream = new FileStream(filePath, FileMode.Create))
                {
                    CopyStream(xslResourceStream, writeStream);
                }
            }
        }

        // Copy the stream (for older framework versions which doesn't 
        // support CopyTo (V4.0 and above))
        private static void CopyStream(Stream input, FileStream output)
        {
            var buffer = new byte[8192];
            int bytesRead;
            // Read returns 0 only at the end of the stream, and a shorter read still copies only
            // the bytes actually read.
            while ((bytesRead = input.Read(buffer, 0, buffer.Length)) > 0)
            {
                output.Write(buffer, 0, bytesRead);
            }
        }
    }
}
