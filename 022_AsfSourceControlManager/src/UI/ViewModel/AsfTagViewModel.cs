/*
 * Wraps an AsfTag for display, exposing its fields as read-only properties. Only
 * IsAvailableInRemote can be set: it writes through to the wrapped tag and raises PropertyChanged,
 * the sole notification this type sends.
 */
namespace Asf.SourceControlManager.UI.ViewModel
{
    using System.ComponentModel;
    using BaseClasses;

    public class AsfTagViewModel : INotifyPropertyChanged
    {
        #region Member objects

        /// <summary>
        /// Shared with the caller, so changes made through IsAvailableInRemote are also visible on
        /// the tag elsewhere.
        /// </summary>
        private readonly AsfTag _asfTag;
        #endregion

        #region Constructor

        public AsfTagViewModel(AsfTag asfTag)
        {
            _asfTag = asfTag;
        }

        #endregion

        #region Public methods

        public string CanonicalName
        {
            get
            {
                return _asfTag.CanonicalName;
            }
        }

        public string Name
        {
            get
            {
                return _asfTag.Name;
            }
        }

        public string Version
        {
            get
            {
                // Null or whitespace names become an empty string; any other name is returned
                // unchanged, so Version equals Name apart from that case.
                if (string.IsNullOrWhiteSpace(_asfTag.Name))
                {
                    return string.Empty;
                }
                return _asfTag.Name;
            }
        }

        public object TargetObject
        {
            get
            {
                return _asfTag.TargetObject;
            }
        }

        public string When
        {
            get
            {
                // Keeps only the date, with the time set to midnight, formatted by the current
                // culture's default ToString.
                return _asfTag.When.Date.ToString();
            }
        }

        public string Message
        {
            get
            {
                return _asfTag.Message;
            }
        }

        public string Author
        {
            get
            {
                return _asfTag.Author;
            }
        }

        public bool IsAvailableInRemote
        {
            get
            {
                return _asfTag.IsAvailableInRemote;
            }
            set
            {
                // Stores the value on the wrapped tag before notifying, so a handler reading the
                // property sees the new value.
                _asfTag.IsAvailableInRemote = value;
                NotifyChange("IsAvailableInRemote");
            }
        }

        public string Sha
        {
            get
            {
                return _asfTag.Sha;
            }
        }

        #endregion
        private void NotifyChange(string property)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(property));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
