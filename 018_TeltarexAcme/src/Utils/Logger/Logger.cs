/*
 * Collects the three result lists of an import and writes them into one XML summary file in a
 * chosen folder.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Acme.Actions.ActionInfo;
using Acme.DataModel.Model;

namespace Teltarex.Acme.Utils.Logger
{
    /// <summary>Writes the import summary (actions to add and remove, missing components) as Log.xml.</summary>
    public class Logger
    {
        public const string FileName = "Log.xml";

        private readonly string _directory;
        private readonly List<IComponentActionInfo> _addActions;
        private readonly List<IComponentActionInfo> _removeActions;
        private readonly List<AcmeComponent> _missingComponents;

        public Logger(string directory, List<IComponentActionInfo> addActions, List<IComponentActionInfo> removeActions, List<AcmeComponent> missingComponents)
        {
            _directory = directory;
            // A null list becomes an empty one, so Save writes an empty element instead of failing
            // on a null.
            _addActions = addActions ?? new List<IComponentActionInfo>();
            _removeActions = removeActions ?? new List<IComponentActionInfo>();
            _missingComponents = missingComponents ?? new List<AcmeComponent>();
        }

        /// <summary>
        /// Writes &lt;Summary&gt; with &lt;Add&gt;, &lt;Remove&gt; and &lt;MissingComponents&gt;,
        /// in that order. It uses one child per entry: the action description for the actions, and
        /// ToString() for the components. Any earlier Log.xml in the folder is overwritten.
        /// </summary>
        public void Save()
        {
            new XElement("Summary",
                new XElement("Add", _addActions.Select(a => new XElement("Action", a.ActionDescription))),
                new XElement("Remove", _removeActions.Select(a => new XElement("Action", a.ActionDescription))),
                new XElement("MissingComponents", _missingComponents.Select(c => new XElement("Component", c.ToString()))))
                .Save(Path.Combine(_directory, FileName));
        }
    }
}
