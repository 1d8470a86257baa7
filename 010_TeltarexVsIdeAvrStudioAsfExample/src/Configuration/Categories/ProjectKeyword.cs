/*
 * Forms the leaf of the keyword index and holds the projects tagged with one keyword. Projects are
 * keyed by Id, compared case-insensitively under the invariant culture. AddProject ignores a
 * project whose Id is already present in any casing, so the first object registered stays. A null
 * Id makes the dictionary throw.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.Configuration.Categories
{
	[ExcludeFromCodeCoverage]
	public class ProjectKeyword<T> where T : IProjectIdentifier
	{
		#region Fields

		private readonly IDictionary<string, T> _projects;

		#endregion

		#region Ctor

		public ProjectKeyword(string keywordName)
		{
			_projects = new Dictionary<string, T>(StringComparer.InvariantCultureIgnoreCase);
			Name = keywordName;
		}

		#endregion

		#region Properties

		public string Name { get; private set; }

		public IDictionary<string, T> Projects
		{
			get { return _projects; }
		}

		#endregion

		#region Methods

		public void AddProject(T projectInfo)
		{
			if (!this.ProjectExists(projectInfo.Id))
			{
				_projects[projectInfo.Id] = projectInfo;
			}
		}

		public bool ProjectExists(string projectId)
		{
			return _projects.ContainsKey(projectId);
		}

		public bool ProjectExists(T projectInfo)
		{
			return _projects.ContainsKey(projectInfo.Id);
		}

		public T this[string projectId]
		{
			get
			{
				// Throws KeyNotFoundException for an unknown Id; TryGetProject returns false
				// instead.
				return _projects[projectId];
			}
		}

		public bool TryGetProject(string projectId, out T projectInfo)
		{
			return _projects.TryGetValue(projectId,out projectInfo);
		}
		#endregion
	}
}
