/*
 * View-model row for one board in a selection list, pairing a board template with optional kit
 * info and an extension string. Checking its radio button raises a static event shared by every
 * instance, so one subscriber learns which item was selected, and then raises property-changed
 * notification. The preview image falls back to a relative resource path when no kit info is
 * present.
 */
using System;
using Asf.Service.Interface.KitInfo;
using Asf.Service.Interface.ProjectTemplates;
using Asf.SourceControlManager.UI.ViewModelUtils;

namespace Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Board
{
	public class BoardDataItem : ViewModelBase<BoardDataItem>
	{
		#region properties
		public IBoardTemplate BoardTemplate { get; private set; }
		public string BoardId { get { return BoardTemplate.Id; } }
		public IKitInfo KitInfo { get; private set; }
		public string Extension { get; private set; }
		#endregion

		#region properties that require notification
		private bool _isRadioButtonChecked;
		public BoardDataItem(IBoardTemplate board, IKitInfo kitInfo, string extension)
		{
			BoardTemplate = board;
			KitInfo = kitInfo;
			Extension = extension;
		}

		public bool IsRadioButtonChecked
		{
			get { return _isRadioButtonChecked; }
			set
			{
				_isRadioButtonChecked = value;
				// Only checking raises the selection event; unchecking just notifies, and the
				// event fires before the property change.
				if (_isRadioButtonChecked && BoardSelectionChangedEvent != null)
					BoardSelectionChangedEvent(this, new BoardEventArgs(this));
				OnPropertyChanged("IsRadioButtonChecked");
			}
		}

		public string Caption
		{
			get
			{
				return BoardTemplate.Caption;
			}
		}

		public string DeviceSeriesImageUrl
		{
			get
			{
				if (KitInfo != null)
					return KitInfo.DeviceSeriesImageUrl;
				// Fallback relative path used when the item has no kit info.
				return @"..\..\Resources\PreviewImage.jpg";
			}
		}
		#endregion

		/// <summary>
		/// Static, so a single subscription hears selections from all items until it is removed.
		/// </summary>
		public static event EventHandler<BoardEventArgs> BoardSelectionChangedEvent;
	}

	public class BoardEventArgs : EventArgs
	{
		public BoardEventArgs(BoardDataItem boardDataItem)
		{ BoardDataItem = boardDataItem; }

		public BoardDataItem BoardDataItem { get; private set; }
	}
}
