/*
 * Describes adding RTE_Components.h, using content supplied when the info is built.
 */
using Acme.Actions.ActionExecutor;

namespace Acme.Actions.ActionInfo.Add
{
	public class AddRteComponentsDotHInfo : ComponentActionInfo
	{
        public AddRteComponentsDotHInfo(string rteContentFromComponent)
        {
            RteContentFromComponent = rteContentFromComponent;
        }

		/// <summary>
		/// Set only by the constructor, so the content stays fixed for the life of the info.
		/// </summary>
		public string RteContentFromComponent { get;private set; }
		public override string ActionDescription => $"Adding File RTE_Components.h";
		public override IComponentActionExecutor ActionExecutor => ComponentActionExecutors.Instance.GetRetComponentDotHInfoExecutor(this);
		public override ActionType ActionType => ActionType.Add;
	}
}
