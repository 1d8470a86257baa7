/*
 * Presenter for the example-template selection view. Initialize fills the device family list from
 * the IDE's device info service. LoadExampleProjectTemplates expands a family into device
 * subgroups and merges each subgroup's templates and category tree into one
 * ExampleProjectTemplates. GetExampleProjectInfo turns one template configuration into display
 * data, with empty strings for missing values. Search and reset requests from PerformSearch are
 * queued and run on thread-pool threads one at a time, and their outcome is passed back to the
 * view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Teltarex.Studio.Services.Device;
using Microsoft.VisualStudio.Shell;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Scripting;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.Logging;
using Teltarex.VsIde.AvrStudio.Asf.ExampleProject.Configuration.Categories;
using Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection.Interfaces;
using Teltarex.VsIde.AvrStudio.Asf.ExampleProject.KitInformation;
using Teltarex.VsIde.AvrStudio.Utils;

namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection
{
	public class ExampleProjectTemplateSelectionPresenter<TData, TResult> : IExampleProjectTemplateSelectionPresenter<TData, TResult>
	{
		/// <summary>
		/// DisplaySearchResults and ClearSearchResults are called on this view from thread-pool
		/// threads, not from the UI thread.
		/// </summary>
		private readonly IExampleProjectTemplateSelectionView<TData, TResult> _exampleProjectSelectionView;

		/// <summary>
		/// Search requests queue here under _syncSearchRequestLock; each PerformSearch call queues
		/// one thread-pool item that dequeues exactly one request; items run one at a time under
		/// _syncSearchProcessingLock, so requests are taken and finish in arrival order.
		/// </summary>
		private readonly Queue<SearchWorkRequest<TData, TResult>> _searchWorkRequestQueue =
			new Queue<SearchWorkRequest<TData, TResult>>();

		/// <summary>
		/// Guards only the queue. PerformSearch holds it briefly while enqueuing, and
		/// ProcessSearchRequests holds it while dequeuing.
		/// </summary>
		private readonly object _syncSearchRequestLock = new object();

		/// <summary>
		/// Held for the whole of one request, so at most one search or reset runs at a time and its
		/// view call finishes before the next request starts.
		/// </summary>
		private readonly object _syncSearchProcessingLock = new object();

		/// <summary>
		/// These constants are only keys for the switch in GetProjectInfo; they choose which
		/// metadata property gets read.
		/// </summary>
		private const string FieldNameProjectName = "ProjectName";

		private const string FieldNameProjectDescription = "ProjectDescription";
		
		private const string FieldNameProjectHelpPageUrl = "HelpPageUrl";

		private const string FileldNameProjectHelpPath = "HelpPagePath";

		private const string FieldNameProjectExtDir = "ExampleProjectExtDir";


		public ExampleProjectTemplateSelectionPresenter(IExampleProjectTemplateSelectionView<TData, TResult> exampleProjectSelectionView)
		{
			_exampleProjectSelectionView = exampleProjectSelectionView;
		}

		public void Initialize()
		{
			// If the device info service cannot be obtained, DeviceFamilyList stays null.
			PrepareDeviceFamilyInfoList();
		}

		public virtual IList<string> DeviceFamilyList { get; private set; }

		public IList<string> CategoryFilterNames
		{
			// Each call returns a new list copied from the array, so changes a caller makes to it
			// do not reach FiltersForCategories.
			get { return FiltersForCategories.ToList(); }
		}

		private static readonly string[] FiltersForCategories = new string[] { "All", "Drivers", "Components", "Services", "Applications" };

		public IList<string> GetDeviceFamilyDisplayNames()
		{
			return DeviceFamilyList;
		}

		/// <summary>
		/// True when the device family has at least one template, i.e. an empty dictionary gives
		/// false.
		/// </summary>
		public bool HasProjectTemplates(ExampleProjectTemplates exampleProjectTemplates)
		{
			return exampleProjectTemplates.AllExampleProjectTemplatesForDeviceFamily.Count() != 0;
		}

		public virtual IEnumerable<string> GetSubGroups(string deviceFamilyName)
		{
			var allDeviceGroups = AsfExtensionManager.Instance.DeviceGroups;
			// "All" takes every subgroup. Any other name goes through GetDeviceGroupForFamily,
			// which throws ArgumentException for a name it cannot map, and that exception leaves
			// this method.
			var deviceGroups = (deviceFamilyName == "All") ? allDeviceGroups.GetAllSubgroups() : allDeviceGroups.GetSubgroupsInGroup(GetDeviceGroupForFamily(deviceFamilyName));

			// For XMEGAA, compared case-insensitively, the subgroups are copied into a new list
			// and "xmegaau" is added, so the source sequence is left unchanged.
			if (deviceFamilyName.Equals("XMEGAA", StringComparison.InvariantCultureIgnoreCase))
			{
				var dgList = deviceGroups.ToList();
				dgList.Add("xmegaau");
				return dgList;
			}

			return deviceGroups;
		}

		public ExampleProjectTemplates LoadExampleProjectTemplates(string extensionId, string asfVersion, string deviceFamilyName)
		{
			try
			{
				var deviceGroups = GetSubGroups(deviceFamilyName);
				var exampleProjectTemplates = new ExampleProjectTemplates();

				// Each subgroup is loaded on its own into the same accumulator. Because templates
				// are stored by key, a later subgroup replaces an earlier template with the same
				// key.
				foreach (var deviceSeriesName in deviceGroups)
				{
					try
					{
						PopulateExampleProjectTemplatesForDeviceSeries(extensionId, asfVersion, deviceSeriesName, exampleProjectTemplates);
					}
					catch (Exception)
					{
						// Ignore the exceptions which occur while parsing the example projects for a device family. 
						// Remaining device families should not be affected because of exceptions for a device family.
					}
				}

				return exampleProjectTemplates;
			}
			catch (Exception exception)
			{
				// Only failures outside the loop reach this point, for example an unknown family
				// name from GetSubGroups, and they are rethrown with the family name in the
				// message.
				throw new Exception(string.Format("Could not load Example Project Templates for device family '{0}'. {1}", deviceFamilyName ?? string.Empty, exception.Message), exception.InnerException);
			}
		}

		private static string GetDeviceGroupForFamily(string deviceFamilyName)
		{
			// The lower-cased name is tried first as a subgroup, so "XMEGAA" becomes "xmegaa" if
			// that subgroup exists. The fallback switch is case-sensitive: "ATmega" maps to
			// "mega", but "atmega" throws unless "atmega" is itself a subgroup.
			var families = deviceFamilyName.ToLower();
			if (AsfExtensionManager.Instance.DeviceGroups.GetAllSubgroups().Contains(families))
			{
				return families;
			}

			switch (deviceFamilyName)
			{
				case "ATmega":
					return "mega";
				case "ATtiny":
					return "tiny";
				case "XMEGA":
					return "xmega";
				default:
					throw new ArgumentException("Unknown device family name: " + deviceFamilyName);
			}
		}

		public void PerformSearch(string searchField, ExampleProjectTemplateCategoryFilter categoryFilter, IExampleProjectTemplateSearchData<TData> searchData, IExampleProjectTemplateSearcher<TData, TResult> searcher)
		{
			lock (_syncSearchRequestLock)
			{
				var searchRequest = new SearchWorkRequest<TData, TResult>
				{
					SearchField = searchField,
					CategoryFilter = categoryFilter,
					SearchData = searchData,
					Searcher = searcher
				};

				// A non-empty search text or any filter other than All starts a search. An empty
				// text together with All is a reset, so ("", All) clears the results.
				if (!string.IsNullOrEmpty(searchField) || categoryFilter != ExampleProjectTemplateCategoryFilter.All)
				{
					searchRequest.SearchWorkRequestType = SearchWorkRequestType.StartSearch;
				}
				else
				{
					searchRequest.SearchWorkRequestType = SearchWorkRequestType.ResetSearch;
				}

				_searchWorkRequestQueue.Enqueue(searchRequest);
				// One work item is queued per request, and each item dequeues whatever is at the
				// head, so requests run in queue order whichever pool thread gets the processing
				// lock first.
				ThreadPool.QueueUserWorkItem(ProcessSearchRequests);
			}
		}

	    public ExampleProjectInfo GetExampleProjectInfo(ExampleProjectTemplateConfigurationInfo exampleProjectTemplateConfigurationInfo)
		{
            KitInfo kitInfo = null;
            // Kit details are looked up only when the metadata names a kit. If kitInfo is still
            // null afterwards, all four kit fields become empty strings.
            if (!String.IsNullOrEmpty(exampleProjectTemplateConfigurationInfo.TemplateMetadata.KitName)) 
            {
                KitInfoProvider.TryGetKitInfo(exampleProjectTemplateConfigurationInfo.TemplateMetadata.KitName, out kitInfo);
            }

            return new ExampleProjectInfo()
			{
				ProjectName = GetProjectInfo(exampleProjectTemplateConfigurationInfo, FieldNameProjectName),
				ProjectDescription = GetProjectInfo(exampleProjectTemplateConfigurationInfo, FieldNameProjectDescription),
				ProjectDeviceSeriesImageUrl = GetProjectDeviceSeriesImageUrl(exampleProjectTemplateConfigurationInfo),
				ProjectDeviceSeries16X16ImageUrl = GetProjectDeviceSeries16x16ImageUrl(exampleProjectTemplateConfigurationInfo),
                ProjectKitName = kitInfo == null ? string.Empty : kitInfo.KitName,
                ProjectKitImage = kitInfo == null ? string.Empty : kitInfo.KitImageUrl,
                ProjectKitInfoWebPageUrl = kitInfo == null ? string.Empty : kitInfo.KitInfoWebPageUrl,
                ProjectKitBuyKitWebPageUrl = kitInfo == null ? string.Empty : kitInfo.BuyKitWebPageUrl,
				ExampleProjectHelpPageUrl = GetProjectInfo(exampleProjectTemplateConfigurationInfo, FieldNameProjectHelpPageUrl),
				ExampleProjectHelpPagePath = GetProjectInfo(exampleProjectTemplateConfigurationInfo, FileldNameProjectHelpPath),
				ExampleProjectExtensionDir = GetProjectInfo(exampleProjectTemplateConfigurationInfo, FieldNameProjectExtDir),
				ExampleProjectTemplateConfigurationInfo = exampleProjectTemplateConfigurationInfo
			};
		}

		private static void PopulateExampleProjectTemplatesForDeviceSeries(string extensionId, string asfVersion, string deviceSeriesName, ExampleProjectTemplates exampleProjectTemplates)
		{
			ProjectClassification<ExampleProjectTemplateConfigurationInfo> projectClassification;
			// Returns this subgroup's templates and, through the out parameter, its category tree.
			// Both are then merged into the shared accumulator.
			var exampleProjectTemplatesForDeviceFamily = ExampleProjectTemplateConfigurationManager.GetExampleProjectTemplates(extensionId, asfVersion, deviceSeriesName, out projectClassification);

			AddProjectTemplateConfigurationInfoToExampleProjectTemplates(exampleProjectTemplatesForDeviceFamily, exampleProjectTemplates);
			AddProjectClassificationToExampleProjectTemplates(projectClassification, exampleProjectTemplates);
		}

		private static void AddProjectTemplateConfigurationInfoToExampleProjectTemplates(IEnumerable<KeyValuePair<string, ExampleProjectTemplateConfigurationInfo>> exampleProjectTemplatesForDeviceFamily, ExampleProjectTemplates exampleProjectTemplates)
		{
			// Indexer assignment rather than Add, so a duplicate key overwrites the earlier entry
			// instead of throwing.
			exampleProjectTemplatesForDeviceFamily.ForEach(kvp => { exampleProjectTemplates.AllExampleProjectTemplatesForDeviceFamily[kvp.Key] = kvp.Value; });
		}

		private static void AddProjectClassificationToExampleProjectTemplates(ProjectClassification<ExampleProjectTemplateConfigurationInfo> projectClassification, ExampleProjectTemplates exampleProjectTemplates)
		{
			// Rebuilds the category → keyword → project tree inside the accumulator. After each
			// Add call it reads the entry back by name, so children from several subgroups gather
			// under one entry with the same name.
			projectClassification.Categories.ForEach(kvpCategory =>
			{
				var projectCategory = kvpCategory.Value;
				var categoryName = projectCategory.Name;

				exampleProjectTemplates.AllCategories.AddCategory(categoryName);
				var projectCategoryAdded = exampleProjectTemplates.AllCategories.Categories[categoryName];

				projectCategory.ProjectKeywords.ForEach(kvpKeyword =>
				{
					var projectKeyword = kvpKeyword.Value;
					projectCategoryAdded.AddKeyword(projectKeyword.Name);
					var projectKeywordAdded = projectCategoryAdded.ProjectKeywords[projectKeyword.Name];

					projectKeyword.Projects.ForEach(kvpExampleProjectConfigurationInfo =>
					{
						var projectTemplateConfigurationInfo = kvpExampleProjectConfigurationInfo.Value;
						projectKeywordAdded.AddProject(projectTemplateConfigurationInfo);
					});
				});
			});
		}

		private void PrepareDeviceFamilyInfoList()
		{
			var deviceInfoService = Package.GetGlobalService(typeof(SDeviceInfoService)) as IDeviceInfoService;
			if (deviceInfoService != null)
			{
				var deviceFamilyList = deviceInfoService.GetFamilies().ToList();
				// "All" is inserted after the sort so it stays first; for example {"XMEGA",
				// "ATmega"} becomes {"All", "ATmega", "XMEGA"}.
				deviceFamilyList.Sort();
				deviceFamilyList.Insert(0, "All");
				DeviceFamilyList = deviceFamilyList;
			}
		}

		/// <summary>
		/// The state argument is ignored. Any exception is logged here so it does not escape on the
		/// pool thread, where an unhandled exception would end the process.
		/// </summary>
		private void ProcessSearchRequests(object state)
		{
			try
			{
				lock (_syncSearchProcessingLock)
				{
					SearchWorkRequest<TData, TResult> searchRequest = null;
					// The locks are always taken in the order processing lock, then request lock.
					// PerformSearch takes only the request lock, so the two cannot deadlock each
					// other.
					lock (_syncSearchRequestLock)
					{
						if (_searchWorkRequestQueue.Count == 0)
						{
							return; // nothing to do
						}

						searchRequest = _searchWorkRequestQueue.Dequeue();

						if (searchRequest == null)
						{
							return; // nothing to do
						}
					}

					// This runs while the processing lock is held, so the next queued request
					// waits until the view call below returns.
					switch (searchRequest.SearchWorkRequestType)
					{
						case SearchWorkRequestType.StartSearch:
							PerformSearch(searchRequest);
							break;
						case SearchWorkRequestType.ResetSearch:
							ClearSearch(searchRequest);
							break;
					}
				}
			}
			catch (Exception exception)
			{
				Logger.LogMessage(MessageCategory.Error, string.Format("Error occured when processing search request. {0}", exception.Message), exception.InnerException);
			}
		}

		/// <summary>
		/// The view gets results only when Search returns without throwing; on failure the error is
		/// logged and the view is not called.
		/// </summary>
		private void PerformSearch(SearchWorkRequest<TData, TResult> searchRequest)
		{
			var success = false;
			IExampleProjectTemplateSearchResults<TResult> exampleProjectTemplateSearchResults = null;

			try
			{
				var searchField = searchRequest.SearchField;
				var exampleProjectTemplateCategoryFilter = searchRequest.CategoryFilter;
				var exampleProjectTemplateSearchData = searchRequest.SearchData;
				exampleProjectTemplateSearchResults = searchRequest.Searcher.Search(searchField, exampleProjectTemplateCategoryFilter, exampleProjectTemplateSearchData);

				success = true;
			}
			catch (Exception exception)
			{
				Logger.LogMessage(MessageCategory.Error, string.Format("Example project search failed. {0}", exception.Message), exception.InnerException);
			}
			finally
			{
				if (success)
				{
					_exampleProjectSelectionView.DisplaySearchResults(exampleProjectTemplateSearchResults);
				}
			}
		}

		private void ClearSearch(SearchWorkRequest<TData, TResult> searchRequest)
		{
			_exampleProjectSelectionView.ClearSearchResults(searchRequest.SearchData);
		}

		/// <summary>
		/// Returns an empty string for a null configuration, null metadata, a null property value
		/// or an unknown field name. The extension-directory field reads AsfDistribution.BasePath,
		/// but it still requires non-null metadata.
		/// </summary>
		private static string GetProjectInfo(ExampleProjectTemplateConfigurationInfo exampleProjectTemplateConfigurationInfo, string fieldName)
		{
			var fieldValue = string.Empty;
			if (exampleProjectTemplateConfigurationInfo != null && exampleProjectTemplateConfigurationInfo.TemplateMetadata != null)
			{
				switch (fieldName)
				{
					case FieldNameProjectName:
						fieldValue = exampleProjectTemplateConfigurationInfo.TemplateMetadata.ProjectName ?? string.Empty;
						break;
					case FieldNameProjectDescription:
						fieldValue = exampleProjectTemplateConfigurationInfo.TemplateMetadata.ProjectDescription ?? string.Empty;
						break;
					case FieldNameProjectHelpPageUrl:
						fieldValue = exampleProjectTemplateConfigurationInfo.TemplateMetadata.ExampleProjectHelpPageUrl ?? string.Empty;
						break;
					case FieldNameProjectExtDir:
						fieldValue = exampleProjectTemplateConfigurationInfo.AsfDistribution.BasePath ?? string.Empty;
						break;
					case FileldNameProjectHelpPath:
						fieldValue = exampleProjectTemplateConfigurationInfo.TemplateMetadata.ExampleProjectHelpPagePath ?? string.Empty;
						break;
				}
			}
			return fieldValue;
		}

		/// <summary>
		/// A null configuration or null metadata gives an empty string without calling the
		/// provider. Exceptions from the provider are logged as warnings, and the empty default is
		/// returned.
		/// </summary>
		private static string GetProjectDeviceSeriesImageUrl(ExampleProjectTemplateConfigurationInfo exampleProjectTemplateConfigurationInfo)
		{
			string deviceSeriesImageUrl = string.Empty;

			try
			{
				if (exampleProjectTemplateConfigurationInfo != null && exampleProjectTemplateConfigurationInfo.TemplateMetadata != null)
				{
					var deviceName = exampleProjectTemplateConfigurationInfo.TemplateMetadata.Device;
					var deviceSeriesName = exampleProjectTemplateConfigurationInfo.TemplateMetadata.DeviceSeries;
					deviceSeriesImageUrl = ExampleProjectTemplateInfoProvider.GetDeviceSeriesImageUrl(deviceSeriesName);
				}
			}
			catch (Exception exception)
			{
				Logger.LogMessage(MessageCategory.Warning, string.Format("Could not get device series image for project template '{0}'. {1}", exampleProjectTemplateConfigurationInfo.Id ?? string.Empty, exception.Message), exception.InnerException);
			}

			return deviceSeriesImageUrl;
		}

		/// <summary>
		/// Works like GetProjectDeviceSeriesImageUrl but asks the provider for the 16x16 image.
		/// </summary>
		private static string GetProjectDeviceSeries16x16ImageUrl(ExampleProjectTemplateConfigurationInfo exampleProjectTemplateConfigurationInfo)
		{
			string deviceSeriesImageUrl = string.Empty;

			try
			{
				if (exampleProjectTemplateConfigurationInfo != null && exampleProjectTemplateConfigurationInfo.TemplateMetadata != null)
				{
					var deviceName = exampleProjectTemplateConfigurationInfo.TemplateMetadata.Device;
					var deviceSeriesName = exampleProjectTemplateConfigurationInfo.TemplateMetadata.DeviceSeries;
					deviceSeriesImageUrl = ExampleProjectTemplateInfoProvider.Get16x16DeviceSeriesImageUrl(deviceSeriesName);
				}
			}
			catch (Exception exception)
			{
				Logger.LogMessage(MessageCategory.Warning, string.Format("Could not get device series image for project template '{0}'. {1}", exampleProjectTemplateConfigurationInfo.Id ?? string.Empty, exception.Message), exception.InnerException);
			}

			return deviceSeriesImageUrl;
		}
	}

	/// <summary>
	/// Holds the arguments of one PerformSearch call; SearchWorkRequestType decides whether
	/// ProcessSearchRequests searches or clears.
	/// </summary>
	class SearchWorkRequest<TData, TResult>
	{
		public string SearchField { get; set; }

		public ExampleProjectTemplateCategoryFilter CategoryFilter { get; set; }

		public IExampleProjectTemplateSearcher<TData, TResult> Searcher { get; set; }

		public IExampleProjectTemplateSearchData<TData> SearchData { get; set; }

		public SearchWorkRequestType SearchWorkRequestType { get; set; }
	}
}
