/*
 * Holds one named category of a keyword index. Each keyword, compared case-insensitively under the
 * invariant culture, maps to the ProjectKeyword that collects the projects under it. Adding a
 * keyword that already exists in any casing keeps the first entry, so projects already registered
 * under it are not lost.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.Configuration.Categories
{
	[ExcludeFromCodeCoverage]
	public class ProjectCategory<T> where T : IProjectIdentifier
	{
		#region Fields

		private readonly IDictionary<string, ProjectKeyword<T>> _projectKeywords;

		#endregion

		#region Ctor

		public ProjectCategory(string categoryName)
		{
			_projectKeywords = new Dictionary<string, ProjectKeyword<T>>(StringComparer.InvariantCultureIgnoreCase);
			Name = categoryName;
		}

		#endregion

		#region Properties

		public string Name { get; private set; }

		public IDictionary<string, ProjectKeyword<T>> ProjectKeywords
		{
			get { return _projectKeywords; }
		}

		#endregion

		#region Methods

		public void AddKeyword(string keyword)
		{
			if (!this.KeywordExists(keyword))
			{
				// An indexer assignment would overwrite an entry, but the KeywordExists check
				// above means this line only ever adds a new one.
				_projectKeywords[keyword] = new ProjectKeyword<T>(keyword);
			}
		}

		public bool KeywordExists(string keyword)
		{
			return _projectKeywords.ContainsKey(keyword);
		}

		public ProjectKeyword<T> this[string keyword]
		{
			get
			{
				// Throws KeyNotFoundException for an unknown keyword; TryGetProjectKeyword returns
				// false instead.
				return _projectKeywords[keyword];
			}
		}

		public bool TryGetProjectKeyword(string keyword, out ProjectKeyword<T> projectKeyword)
		{
			return _projectKeywords.TryGetValue(keyword, out projectKeyword);
		}

		#endregion
	}
}
