/*
 * Provides the base tree view model with lazy child loading, expansion and selection state for the
 * explorer's WPF tree. A node built with lazyLoadChildren starts with one shared placeholder child
 * so the tree shows an expander. The first time IsExpanded is set while that placeholder is the
 * only child, it is removed and the virtual LoadChildren fills in the real children. Expanding a
 * node also expands each ancestor, and state changes raise PropertyChanged through ViewModelBase.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.AsfExplorerBase.Providers;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.AsfExplorerBase.ViewModelUtils;
using System.Windows.Media;


namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.AsfExplorerBase.ViewModel
{
    public class AsfExplorerTreeViewItemViewModel : ViewModelBase<AsfExplorerTreeViewItemViewModel>
    {
        #region fields
        readonly ObservableCollection<AsfExplorerTreeViewItemViewModel> _children;
        readonly AsfExplorerTreeViewItemViewModel _parent;

        bool _isExpanded;
        bool _isSelected;
        /// <summary>
        /// Shared by every lazy node; it is built by the private constructor, so its own children
        /// collection is null.
        /// </summary>
        static readonly AsfExplorerTreeViewItemViewModel DummyChild = new AsfExplorerTreeViewItemViewModel();
        #endregion fields

        #region constructors
        public AsfExplorerTreeViewItemViewModel(AsfExplorerTreeViewItemViewModel parent, bool lazyLoadChildren, IAsfExplorerProvider provider)
        {
            _parent = parent;

            Provider = provider;

            _children = new ObservableCollection<AsfExplorerTreeViewItemViewModel>();

            if (lazyLoadChildren)
                _children.Add(DummyChild);
        }

        AsfExplorerTreeViewItemViewModel()
        {
        }
        #endregion constructors


        #region properties

        public IAsfExplorerProvider Provider { get; private set; }

        public virtual string Name { get; set; }

        public virtual ImageSource ImageSource { get; set; }

        public ObservableCollection<AsfExplorerTreeViewItemViewModel> Children
        {
            get { return _children; }
        }

        public bool HasDummyChild
        {
            // True only when the placeholder is the sole child, so children added by a load never
            // trigger a second load.
            get { return this.Children.Count == 1 && this.Children[0] == DummyChild; }
        }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if (value != _isExpanded)
                {
                    _isExpanded = value;
                    this.OnPropertyChanged("IsExpanded");
                }

                // Runs even when the value did not change, walking upward so every ancestor ends
                // up expanded.
                if (_isExpanded && _parent != null)
                    _parent.IsExpanded = true;

                // Checked on every set, including a collapse, so the first set of either value
                // triggers the load.
                if (this.HasDummyChild)
                {
                    this.Children.Remove(DummyChild);
                    LoadChildren();
                }
            }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (value != _isSelected)
                {
                    _isSelected = value;
                    this.OnPropertyChanged("IsSelected");
                }
            }
        }
        #endregion properties

        /// <summary>
        /// Does nothing by default; derived view models override it to add their children.
        /// </summary>
        protected virtual void LoadChildren()
        {
        }

        public AsfExplorerTreeViewItemViewModel Parent
        {
            get { return _parent; }
        }

        public virtual IEnumerable<T> CustSort<T, TKey>(Func<T, TKey> selector, bool asc, IEnumerable<T> modules)
        {
            // Uses OrderBy or OrderByDescending, which are deferred and stable; for example names
            // B, A, C become A, B, C when asc is true.
            return asc ? modules.OrderBy(selector) : modules.OrderByDescending(selector);
        }
    }
}
