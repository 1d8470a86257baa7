using Acme.Actions.ActionInfo;
using Acme.Actions.ActionInfo.Add;
using Acme.Utils;
using EnvDTE;
using System;
using System.IO;

namespace Acme.Actions.ActionExecutor
{
	public abstract class ComponentActionExecutor : IComponentActionExecutor
	{
		public abstract void Execute(Object project);

		/// <summary>
		/// Overwrites dst if it exists; throws if src is missing or the destination folder does not
		/// exist.
		/// </summary>
		protected void CopyFile(string src, string dst)
		{
			using (FileStream SourceStream = new FileStream(src, FileMode.Open, FileAccess.Read))
			{
				using (FileStream DestinationStream = new FileStream(dst, FileMode.Create))
				{
					SourceStream.CopyTo(DestinationStream);
				}

			}
		}

		/// <summary>
		/// Returns the child folder named folderName, matched case-insensitively among folder-kind
		/// items, and adds it only when none matches; alreadyExists says which happened.
		/// </summary>
		public static ProjectItem CreateFolder(string folderName, ProjectItems projectItems,out bool alreadyExists)
		{
			if (folderName == null)
				throw new ArgumentNullException("folderName");
			if (projectItems == null)
				throw new ArgumentNullException("projectItems");

			ProjectItem existingSubFolder = null;
			alreadyExists = false;

			foreach (ProjectItem subFolder in projectItems)
			{
				// Is the subfolder our folder and it actually a folder.
				if (string.Compare(subFolder.Kind, "{6BB5F8EF-4483-11D3-8BCF-00C04F8EC28C}", true) != 0)
					continue;

				if (string.Compare(subFolder.Name, folderName, true) == 0)
				{
					existingSubFolder = subFolder;
					alreadyExists = true;
					break;
				}
			}

			//act-7366 - If folder already exists do not add folder again.
			if (!alreadyExists)
			{
				existingSubFolder = projectItems.AddFolder(folderName, "{6BB5F8EF-4483-11D3-8BCF-00C04F8EC28C}");
			}

			return existingSubFolder;
		}

		protected ProjectItems GetProjectItemsObject(Project project, string destinationRelativePath,out string destinationPathInProjectFolder)
		{

			string projectFolder = Path.GetDirectoryName(project.FullName);

			// The split below is on '/' only, so nested folders are created only when
			// destinationRelativePath uses forward slashes.
			destinationPathInProjectFolder = Path.Combine(projectFolder, destinationRelativePath).ReplaceWithAltDirectorySeparator();
			string directory = Path.GetDirectoryName(destinationPathInProjectFolder);
			// The folder on disk is created before the project folders; a folder that already
			// exists is left as it is.
			Directory.CreateDirectory(directory);

			ProjectItems projectItems = project.ProjectItems;
			string[] subFolders = destinationRelativePath.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);

			//act-7370 Create Folder does not check if folder already exists and it gives duplicate folder .
			//Check existing Folder.Include folder to check if folder is already exist then return existing folder / else create new one.
			if (subFolders.Length > 1)
			{
				// The last segment is the file name, so only the segments before it become project
				// folders: "a/b/c.h" creates or reuses a, then b inside it.
				for (int i = 0; i < (subFolders.Length - 1); i++)
				{
					bool flag;
					projectItems = ComponentActionExecutor.CreateFolder(subFolders[i], projectItems,out flag).ProjectItems;                    
				}
			}
			return projectItems;
		}
	}
}
