/*
 * Checks the extension.xdkmanifest files named in FilePaths and collects the problems found in
 * Errorlist, which Validate clears first. Validate runs one count-and-existence check over the
 * whole list, then handles each path in turn: a schema check against Resources\extension.xsd, next
 * to the executing assembly, and, only if that passes, content checks and the IsolatedShell check.
 * Content checks run the validators that the manifest reader attaches to each property, and then
 * confirm that the referenced files can be found. The three item lookups are virtual, so a derived
 * class can look for those files somewhere other than the project.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Microsoft.VisualStudio.Shell;
using EnvDTE;
using System.Xml;
using System.Reflection;
using System.IO;


namespace FDK.Validator.Validation
{
	using Expression = System.Linq.Expressions.Expression;

	public class ProjectExtensionManifestValidator : FdkValidator
	{
		#region Constructor

		/// <summary>
		/// The project may be null; in that case GetManifestItem finds nothing, and every named
		/// preview image, icon or license is reported as missing.
		/// </summary>
		public ProjectExtensionManifestValidator(List<string> filePaths, Project project)
			: base(project)
		{
			FilePaths = filePaths;
			Errorlist = new List<ErrorTask>();
		}
		#endregion

		#region public Properties

		public sealed override List<ErrorTask> Errorlist { get; set; }

		public sealed override List<string> FilePaths { get; set; }

		#endregion

		#region Public methods

		public override void Validate()
		{
			Errorlist.Clear();
			ValidateSanity();
			// Per-path checks still run after ValidateSanity has reported a missing file or
			// several manifests, so one path can produce errors from both.
			foreach (string filePath in FilePaths ?? new List<string>())
			{
				Validate(filePath);
			}
		}

		#endregion

		#region Private methods

		/// <summary>
		/// An exception from the schema or content steps is reported as an error with its message
		/// instead of stopping the remaining paths.
		/// </summary>
		private void Validate(string filePath)
		{
			Log("Validating extension.xdkmanifest file schema");
			try
			{
				if (ValidateSchema(filePath, GetSchemaFile()))
				{
					ValidateXmlContent(filePath);
                    ValidateIsolatedShellInfo(filePath);
				}
			}
			catch (Exception e)
			{
				AddToErrorlist(e.Message, string.Empty);
			}
		}

		/// <summary>
		/// valid the count and existence of manifest files in the project 
		/// </summary>
		private void ValidateSanity()
		{
			// An empty or null list gives one error here, and the loop in Validate then has
			// nothing to check.
			if (FilePaths == null || FilePaths.Count == 0)
			{
				AddToErrorlist("extension.xdkmanifest file doesn't exist", string.Empty);

			}
			if (FilePaths != null && FilePaths.Count() == 1 && !File.Exists(FilePaths[0]))
			{
				AddToErrorlist("extension.xdkmanifest is not present in the location. To generate this delete it from project item", FilePaths.FirstOrDefault());	
			}
			// With several manifests the error is tied to the first path only.
			if (FilePaths != null && FilePaths.Count() > 1)
			{
				AddToErrorlist("Multiple extension.xdkmanifest files are added to project", FilePaths.FirstOrDefault());
			}
		}

		/// <summary>
		/// Validate the isolated shell information
		/// </summary>
		/// <param name="filePath"></param>
		private void ValidateIsolatedShellInfo(string filePath)
		{
			Log("Validating extension.xdkmanifest file contents");
			XmlDocument ds = new XmlDocument();
			XmlNodeList supportedProductsNodeList;
			try
			{
				ds.Load(filePath);
			}
			catch (Exception e)
			{
				AddToErrorlist(e.Message, filePath);
			}
			// Only the first SupportedProducts element and its first IsolatedShell child are
			// checked.
			supportedProductsNodeList = ds.GetElementsByTagName("SupportedProducts");

			if (supportedProductsNodeList.Count > 0)
			{
				XmlNodeList isolatedShellNodeList = ((XmlElement)supportedProductsNodeList[0]).GetElementsByTagName("IsolatedShell");

				if (isolatedShellNodeList.Count > 0)
				{
					XmlElement isolatedShellelement = (XmlElement)isolatedShellNodeList[0];
					if (isolatedShellelement.HasAttribute("Version"))
					{
						// The Version check is an exact, case-sensitive string match, so "7" or
						// "7.00" is rejected.
						if (!isolatedShellelement.GetAttribute("Version").Equals("7.0"))
						{
							AddToErrorlist("Attribute version has invalid value", filePath);
						}
					}
					else
					{
						AddToErrorlist("Attribute version in Element IsolatedShell is missing", filePath);
					}


					// Unlike Version, the element text is compared ignoring case, so
					// "teltarexstudio" is accepted.
					if (!isolatedShellelement.InnerText.Equals("TeltarexStudio", StringComparison.InvariantCultureIgnoreCase))
					{
						AddToErrorlist("Element Isolated shell has invalid value", filePath);
					}
				}
				else
				{
					AddToErrorlist("Element IsolatedShell is missing", filePath);
				}
			}
			else
			{
				AddToErrorlist("Element SupportedProducts is missing", filePath);
			}
		}

		private static string GetSchemaFile()
		{
			// The schema path is built from the folder of the executing assembly, so the schema
			// must be deployed beside it.
			var atpackingInformationSchema = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), @"Resources\extension.xsd");
			return atpackingInformationSchema;
		}

		private void ValidateXmlContent(string filePath)
		{
			string errorString = null;
			try
			{
				var fdkManifestInfo = Fdk.Common.FdkManifest.FdkManifestReader.Read(filePath);

				foreach (var props in fdkManifestInfo.GetType().GetProperties())
				{
					var extdata = props.GetValue(fdkManifestInfo, null).ToString();
					// Only an attribute of exactly this type counts; a subclass of it would not
					// match the type comparison.
					var attribute = props.GetCustomAttributes(false).Where(row => row.GetType() == typeof(Fdk.Common.FdkManifest.FdkManifestInfoValidatorAttribute)).FirstOrDefault();


					if (attribute != null && attribute is Fdk.Common.FdkManifest.FdkManifestInfoValidatorAttribute)
					{
						foreach (var validatorKeys in (attribute as Fdk.Common.FdkManifest.FdkManifestInfoValidatorAttribute).Validators)
						{
							// A validator key missing from the manifest's Validators map is
							// skipped. A delegate that returns true counts as a failure, and its
							// out message is reported after the property name, as in "Name :
							// message".
							if (fdkManifestInfo.Validators.ContainsKey(validatorKeys) && fdkManifestInfo.Validators[validatorKeys](extdata, out errorString))
							{
								var errorOut = string.Format("{0} : {1}", props.Name, errorString);
								AddToErrorlist(errorOut, filePath);
							}
						}
					}
				}

				// Empty references are allowed. A non-empty name that the lookup resolves to an
				// empty string produces a "not present" error.
				if (!string.IsNullOrWhiteSpace(fdkManifestInfo.PreviewImage) && string.IsNullOrWhiteSpace(GetPreviewImage(fdkManifestInfo.PreviewImage)))
				{
					var errorOut = string.Format("The {0} - {1} specified in the extension.xdkmanifest is either not present or not added as a project item.", "PreviewImage", fdkManifestInfo.PreviewImage);
					AddToErrorlist(errorOut, filePath);
				}
				if (!string.IsNullOrWhiteSpace(fdkManifestInfo.Icon) && string.IsNullOrWhiteSpace(GetIcon(fdkManifestInfo.Icon)))
				{
					var errorOut = string.Format("The {0} - {1} specified in the extension.xdkmanifest is either not present or not added as a project item.", "Icon", fdkManifestInfo.Icon);
					AddToErrorlist(errorOut, filePath);
				}
				if (!string.IsNullOrWhiteSpace(fdkManifestInfo.License) && string.IsNullOrWhiteSpace(GetLicenseItem(fdkManifestInfo.License)))
				{
					var errorOut = string.Format("The {0} - {1} specified in the extension.xdkmanifest is either not present or not added as a project item.", "LicenseTerm", fdkManifestInfo.License);
					AddToErrorlist(errorOut, filePath);
				}
				ValidateDocFile(fdkManifestInfo);

			}
			catch (Exception e)
			{
				AddToErrorlist(string.Format("Execption in XML validation of FDK manifest: {0}", e.Message), filePath);
			}
		}

		private string GetManifestItem(string itemName)
		{
			// The result comes from the base GetProjectItem; without a project the empty string
			// means "not found" to the callers.
			if (Project != null)
			{
				return GetProjectItem(itemName);
			}
			return string.Empty;
		}

		public virtual string GetLicenseItem(string itemName)
		{
			return GetManifestItem(itemName);

		}
		public virtual string GetPreviewImage(string itemName)
		{
			return GetManifestItem(itemName);

		}
		public virtual string GetIcon(string itemName)
		{
			return GetManifestItem(itemName);
		}
		/// <summary>
		/// This returns the name of the member the lambda reads, for example "PreviewImage" for ()
		/// =&gt; info.PreviewImage.
		/// </summary>
		public static string GetMemberName<T>(Expression<Func<T>> property)
		{
			return GetMemberInfo(property).Member.Name;
		}
		private void ValidateDocFile(Fdk.Common.FdkManifest.FdkManifestInfo fdkManifestInfo)
		{
			var docFileName = fdkManifestInfo.Documentation;

			// A manifest without Documentation skips this check.
			if (string.IsNullOrEmpty(docFileName))
			{
				return;
			}
			var projectDir = Fdk.Common.ProjectUtilities.GetProjectDirectory(Project);
			// The documentation name is taken as relative to the project directory and checked on
			// disk only.
			var docFilePath = Path.Combine(projectDir, docFileName);
			if (!File.Exists(docFilePath))
			{
				var errorOut = string.Format("The documemation file {0} specified in the extension.xdkmanifest is either invalid or not added as a project item.Please add it to the project.", docFilePath);
				AddToErrorlist(errorOut, docFilePath);
			}
		}
		private static MemberExpression GetMemberInfo(Expression method)
		{
			LambdaExpression lambda = method as LambdaExpression;
			if (lambda == null)
			{
				throw new ArgumentNullException("method");
			}
			MemberExpression memberExpr = null;

			// A Convert body shows up when the member's value is converted to T, such as a
			// value-type property read through Func<object>. The member access is then found in
			// the operand.
			if (lambda.Body.NodeType == ExpressionType.Convert)
			{
				memberExpr =

					((UnaryExpression)lambda.Body).Operand as MemberExpression;
			}
			else if (lambda.Body.NodeType == ExpressionType.MemberAccess)
			{
				memberExpr = lambda.Body as MemberExpression;
			}

			if (memberExpr == null)
			{
				throw new ArgumentException("method");
			}

			return memberExpr;
		}

		#endregion
	}
}
