/*
 * Holds the id, content id, action and config value of a project or board element in the framework
 * data.
 */
namespace Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.FrameworkConfig {
	public class ProjectInfo {
		public string Id { get; private set; }
		public string ContentId { get; private set; }
		public ActionBase.ModuleSelectionActionType ActionType { get; set; }
		public string ConfigValue { get; set; }

		public ProjectInfo(string id, string contentId) {
			Id = id;
			ContentId = contentId;
		}
	}
}
