/*
 * Collects an upgrade run into an XML tree and writes it out through ConversionLogGenerator. The
 * constructor creates the root conversion element, stamped once with the current date and time,
 * and a general element under it. Log appends timestamped messages to that general element, while
 * the module methods add revert, update and missing-modules sections to the root in call order.
 * Save writes ConversionLog.xml and ConversionLog.xslt into the log folder, replacing existing
 * files.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionGroup;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule;

#endregion

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.VersionManagement.ConversionLog
{
    public class UpgradeLogger
    {
        private XElement rootElement;

        private XElement generalElement;

        private ConversionLogGenerationInfo logGenerationInfo;

        private string conversionLogPath;

        public UpgradeLogger(string currentAsfVersion, string targetAsfVersion, string conversionLogPath)
        {
            this.conversionLogPath = conversionLogPath;

            var now = DateTime.Now;
            logGenerationInfo = new ConversionLogGenerationInfo
            {
                RevertVersionText = currentAsfVersion,
                UpdateVersionText = targetAsfVersion,
                ConversionDateAttributeText = now.ToLongDateString(),
                ConversionTimeAttributeText = now.ToShortTimeString()
            };

            rootElement = ConversionLogGenerator.GetConversionElement(logGenerationInfo);

            generalElement = ConversionLogGenerator.GetGeneralElement();
            // Added at once so the general section is the root's first child; later Log calls fill
            // that same element in place.
            rootElement.Add(generalElement);
        }

        public void Log(string text)
        {
            var element = ConversionLogGenerator.GetGeneralLogElement(text);
            generalElement.Add(element);
        }

        public void LogModulesToBeRemoved(IEnumerable<ModuleSelectionActionGroupInfo> actionsForModules)
        {
            var element = ConversionLogGenerator.GetRevertElement(logGenerationInfo);
            AddElementsForActions(element, actionsForModules);
        }

        public void LogModulesToBeAdded(IEnumerable<ModuleSelectionActionGroupInfo> actionsForModules)
        {
            var element = ConversionLogGenerator.GetUpdateElement(logGenerationInfo);
            AddElementsForActions(element, actionsForModules);
        }

        public void LogMissingModules(IEnumerable<Module> modules)
        {
            rootElement.Add(ConversionLogGenerator.GetMissingModulesElement(modules));
        }

        /// <summary>
        /// Modules without actions get no moduleinfo entry. The revert or update section is still
        /// added to the root even when it ends up empty, and each call adds a new section.
        /// </summary>
        private void AddElementsForActions(XElement actionsRoot,
            IEnumerable<ModuleSelectionActionGroupInfo> actionsForModules)
        {
            var actionInfoElements = ConversionLogGenerator.GetModuleInfoElements(actionsForModules);
            actionsRoot.AddRange(actionInfoElements);
            rootElement.Add(actionsRoot);
        }

        public void Save()
        {
            // Exceptions from writing the files are rethrown by GenerateReport and reach the
            // caller.
            ConversionLogGenerator.GenerateReport(rootElement, conversionLogPath);
        }
    }
}
