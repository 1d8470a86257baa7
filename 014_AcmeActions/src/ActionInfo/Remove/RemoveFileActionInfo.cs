/*
 * Describes removing one project file, identified by its AcmeFile; the executor comes from the
 * shared ComponentActionExecutors instance, bound to this info, and the action type is Remove.
 */
using Acme.Actions.ActionExecutor;
using Acme.DataModel.Model;
using System;

namespace Acme.Actions.ActionInfo.Remove
{
    public class RemoveFileActionInfo : ComponentActionInfo, IEquatable<RemoveFileActionInfo>
    {
        public override string ActionDescription
        {
            get { return string.Format("Remove operation for file {0}", AcmeFile.Name); }
        }

        public AcmeFile AcmeFile { get; set; }

        public override IComponentActionExecutor ActionExecutor
        {
            get { return ComponentActionExecutors.Instance.GetRemoveFileExecutor(this); }
        }
        public override ActionType ActionType
        {
            get
            {
                return ActionType.Remove;
            }
        }
        /// <summary>
        /// Two infos are equal when their files have the same Src and Name. Because the class
        /// implements IEquatable, List.Contains and similar lookups use this test. Both infos must
        /// carry an AcmeFile, and other must not be null.
        /// </summary>
        public bool Equals(RemoveFileActionInfo other)
        {

            if (this.AcmeFile.Src == other.AcmeFile.Src && this.AcmeFile.Name == other.AcmeFile.Name)
                return true;
            else
                return false;

        }

    }
}
