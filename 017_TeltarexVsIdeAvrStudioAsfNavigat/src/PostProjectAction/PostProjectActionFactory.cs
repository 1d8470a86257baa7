/*
 * Turns a PostProjectActionState into the list of follow-up actions to run on a project. The list
 * gets a linker-script add or remove action when linker scripts need updating, then a SAM4L symbol
 * update when that flag is set. It is empty when neither flag is set.
 */
using System.Collections.Generic;
using Teltarex.VsIde.AvrStudio.Project.Management;

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.PostProjectAction
{
    public class PostProjectActionFactory
    {
        public static List<PostProjectActions> GetPostProjectActions(EnvDTE.Project project,
            PostProjectActionState postProjectActionState)
        {
            var actions = new List<PostProjectActions>();
            if (postProjectActionState.IsUpdatingLinkerScriptsRequired)
            {
                // Only the Add and Remove action types produce a linker-script action; any other
                // type adds nothing here.
                switch (postProjectActionState.ActionType)
                {
                    case ActionBase.ModuleSelectionActionType.Add:
                        actions.Add(new PostProjectAddLinkerScripts(project, postProjectActionState));
                        break;
                    case ActionBase.ModuleSelectionActionType.Remove:
                        actions.Add(new PostProjectRemoveLinkerScripts(project, postProjectActionState));
                        break;
                }
            }

            if (postProjectActionState.IsUpdatingArmSam4LDeviceRequired)
            {
                actions.Add(new PostProjectUpdateSam4lSymbol(project, postProjectActionState));
            }

            return actions;
        }
    }
}
