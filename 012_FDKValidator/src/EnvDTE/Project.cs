using System.Reflection;
using System.Runtime.InteropServices;

namespace EnvDTE
{
	/// <summary>
	/// An interface exposing the EnvDTE.Project interface
	/// </summary>
	[ComImport]
	[DefaultMember("Name")]
	[Guid("866311E6-C887-4143-9833-645F5B93F6F1")]
	public interface Project
	{
		/// <summary>
		/// Gets or Sets the name of the current project.
		/// </summary>
		/// <value>The name of the project.</value>
		[DispId(0)]
		string Name
		{
			[DispId(0)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[DispId(0)]
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}

		/// <summary>
		/// Gets the file name of the current project.
		/// </summary>
		/// <value>The name of the file.</value>
		[DispId(109)]
		string FileName
		{
			[DispId(109)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		/// <summary>
		/// Gets the automation object of the project.
		/// </summary>
		/// <value>The project object.</value>
		[DispId(205)]
		object Object
		{
			// Marshalled as IDispatch so the validators can cast it to the concrete project node,
			// such as AvrProjectNode.
			[DispId(205)]
			[return: MarshalAs(UnmanagedType.IDispatch)]
			get;
		}

		[DispId(209)]
		string FullName
		{
			[DispId(209)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}
 	}
}
