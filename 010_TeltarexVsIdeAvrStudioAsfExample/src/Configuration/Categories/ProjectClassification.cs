/*
 * Forms the top of the keyword index. A classification maps category names to ProjectCategory
 * objects, which map keywords to ProjectKeyword sets of projects keyed by Id. Names match
 * case-insensitively, so "Board" and "board" share one category, and AddCategory never replaces an
 * existing category. The enum separates example projects from project templates.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.Configuration.Categories
{
	public enum Classification
	{
		ExampleProject,

		ProjectTemplate
	}
	[ExcludeFromCodeCoverage]
	public class ProjectClassification<T> where T : IProjectIdentifier
	{
		#region Fields

		private readonly IDictionary<string, ProjectCategory<T>> _projectCategories;
		#endregion

		#region Ctor

		public ProjectClassification()
		{
			_projectCategories = new Dictionary<string, ProjectCategory<T>>(StringComparer.InvariantCultureIgnoreCase);
		}

		#endregion

		#region Properties

		public IDictionary<string, ProjectCategory<T>> Categories
		{
			get { return _projectCategories; }
		}

		#endregion

		#region Methods

		public void AddCategory(string category)
		{
			if (!this.CategoryExists(category))
			{
				_projectCategories[category] = new ProjectCategory<T>(category);
			}
		}

		public bool CategoryExists(string category)
		{
			return _projectCategories.ContainsKey(category);
		}

		public ProjectCategory<T> this[string category]
		{
			get
			{
				// Throws KeyNotFoundException when the category is missing, unlike
				// TryGetProjectCategory.
				return _projectCategories[category];
			}
		}

		public bool TryGetProjectCategory(string category, out ProjectCategory<T> projectCategory)
		{
			return _projectCategories.TryGetValue(category, out projectCategory);
		}

		#endregion
	}
}
