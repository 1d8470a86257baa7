/*
 * Decides and runs the post-project actions for one project. The action list is never stored:
 * every read of Actions or HasActions asks PostProjectActionFactory to build it again from the
 * stored state, and Execute runs each built action in list order. The two public predicates
 * inspect the project itself, through its device series property, its toolchain and its user
 * board, and they neither read nor change the state object. HasDeviceSeries is static and usable
 * on its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.Logging;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;
using Teltarex.VsIde.AvrStudio.Project.Management;

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.PostProjectAction
{
    public class PostProjectActionManager
    {
        private readonly EnvDTE.Project _project;
        private readonly PostProjectActionState _postProjectActionState;

        public PostProjectActionManager(EnvDTE.Project project, PostProjectActionState postProjectActionState)
        {
            _project = project;
            _postProjectActionState = postProjectActionState;
        }

        public bool HasActions
        {
            // Builds the whole action list just to count it, so each read constructs new action
            // objects.
            get { return Actions.Count > 0; }
        }

        public List<PostProjectActions> Actions
        {
            get { return PostProjectActionFactory.GetPostProjectActions(_project, _postProjectActionState); }
        }

        public void Execute()
        {
            foreach (var action in Actions)
            {
                action.Execute();
            }
        }

        /// <summary>
        /// True only when all of these hold: the project object is an AvrProjectNode, its device
        /// series is set and not "none", the toolchain is ArmGcc, and it is a user board project
        /// whose user board has no device. Any failed check returns false.
        /// </summary>
        public bool IsAddingLinkerScriptsRequired()
        {
            var avrProjectNode = _project.Object as AvrProjectNode;
            if (avrProjectNode != null)
            {
                string deviceSeries;
                if (!HasDeviceSeries(_project.Object as AvrProjectNode, out deviceSeries))
                {
                    return false;
                }

                if (!IsArmToolChainProject())
                {
                    return false;
                }

                var asfProject = new AsfProject(avrProjectNode);
                if (asfProject.IsUserBoardProject() && !asfProject.IfUserBoardHasDevice())
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsUpdatingArmSam4LDeviceRequired()
        {
            var avrProjectNode = _project.Object as AvrProjectNode;
            if (avrProjectNode != null)
            {
                string deviceSeries;
                if (!HasDeviceSeries(_project.Object as AvrProjectNode, out deviceSeries))
                {
                    return false;
                }

                if (!IsArmToolChainProject())
                {
                    return false;
                }

                if (!string.IsNullOrWhiteSpace(deviceSeries))
                {
                    // Case-insensitive substring match: a series of "SAM4L" lowers to "sam4l" and
                    // matches, while "SAM4S" does not.
                    if (deviceSeries.ToLower().Trim().Contains("sam4l"))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Reads the avrdeviceseries project property into the out value, which stays empty when
        /// the node is null. Returns false for null, blank, or any value containing "none" in any
        /// case, so "None" gives false and "SAM4L" gives true. The out value still holds what was
        /// read even when false is returned.
        /// </summary>
        public static bool HasDeviceSeries(AvrProjectNode avrProjectNode, out string deviceSeriesName)
        {
            deviceSeriesName = string.Empty;
            if (avrProjectNode != null)
            {
                deviceSeriesName = avrProjectNode.GetProjectPropertyDispatch("avrdeviceseries");
                if (deviceSeriesName != null 
                    && !string.IsNullOrWhiteSpace(deviceSeriesName) 
                    && !deviceSeriesName.ToLower().Trim().Contains("none"))
                {
                    return true;
                }
            }
            return false;
        }

        private bool IsArmToolChainProject()
        {
            var avrProjectNode = _project.Object as AvrProjectNode;
            if (avrProjectNode != null)
            {
                var toolChain = _project.GetToolchain();
                // The compare ignores case, so "armgcc" also counts. A project whose object is not
                // an AvrProjectNode is never treated as an ARM project.
                if (string.Compare(toolChain, "ArmGcc", true) == 0)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
