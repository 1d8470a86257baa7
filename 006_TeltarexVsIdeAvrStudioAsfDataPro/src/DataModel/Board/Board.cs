/*
 * Wraps a board object held as a plain object and reads id, caption, vendor and device support
 * from it through dynamic member access at runtime. Id, Caption and BoardVendor cache their value
 * in a field and read again while the cached value is null or empty. Name and DeviceSupport query
 * the object on every call. The vendor text decides the Teltarex and user board checks, and
 * properties with no backing data return empty strings.
 */
using System;
using System.Collections.Generic;
using Asf.Service.Interface.ProjectTemplates;

namespace Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Board
{
	public class Board : IBoardTemplate, IProjectTemplate
	{
		private string _id;
		private string _caption;
		private string _vendor;

		/// <summary>
		/// Members are bound at runtime, so a member the object lacks fails only when a property is
		/// read.
		/// </summary>
		public object BoardObject { get; private set; }

		public Board(object board, string contentId, string asfVersion)
		{
			BoardObject = board;
			ExtensionId = contentId;
			AsfVersion = asfVersion;
		}

		public string Id
		{
			get
			{
				if (String.IsNullOrEmpty(_id))
					_id = ((dynamic)BoardObject).id;
				return _id;
			}
		}

		public string Caption
		{
			get
			{
				if (String.IsNullOrEmpty(_caption))
					_caption = ((dynamic)BoardObject).caption;
				// Caption is upper-cased while Name returns the raw caption, so "Kit Pro" gives
				// "KIT PRO" here and "Kit Pro" from Name.
				return _caption.ToUpper();
			}
		}

		public string Name
		{
			get
			{
				return ((dynamic)BoardObject).caption;
			}
		}

		public string Description
		{
			get
			{
				return string.Empty;
			}
		}

		public IEnumerable<string> DeviceSupport
		{
			get
			{
				// Each call enumerates the result again and copies it into a new list.
				dynamic deviceSupport = ((dynamic)BoardObject).get_device_support();
				List<string> support = new List<string>();
				foreach (var item in deviceSupport)
					support.Add(item);

				return support;
			}
		}

		public string HelpUrl
		{
			get
			{
				return string.Empty;
			}
		}

		public string HelpPath
		{
			get
			{
				return string.Empty;
			}
		}

		public string DeviceSeries
		{
			get
			{
				return string.Empty;
			}
		}

		public string Device
		{
			get
			{
				return string.Empty;
			}
		}

		public const string UserBoardVendorText = "User";
		public const string TeltarexBoardVendorText = "Teltarex";

		public string BoardVendor
		{
			get
			{
				if (String.IsNullOrEmpty(_vendor))
				{
					try
					{
						_vendor = ((dynamic)BoardObject).vendor;
					}
					catch
					{
						_vendor = string.Empty;
					}
				}
				return _vendor;
			}
		}

		public bool IsTeltarexBoard
		{
			get
			{
				// The comparison ignores case, so "TELTAREX" also matches.
				return string.Compare(BoardVendor, TeltarexBoardVendorText, true) == 0;
			}
		}
		public bool IsUserBoard
		{
			get
			{
				// Also ignores case, so "user" matches; an empty vendor matches neither check.
				return string.Compare(BoardVendor, UserBoardVendorText, true) == 0;
			}
		}

		public string AsfVersion { get; private set; }
		public string ExtensionId { get; private set; }
	}
}
