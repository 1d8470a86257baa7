// Stand-in for the IDE (Teltarex Studio host): starts a drag from an element through its data provider.
using System.Windows;
using System.Windows.Input;

namespace Teltarex.VsIde.AvrStudio.Utils.DragAndDrop.Framework
{
    public class DragManager
    {
        private readonly UIElement _dragSource;
        private readonly IDataProvider _provider;
        private Point _startPoint;
        private bool _supported;

        public DragManager(UIElement dragSource, IDataProvider provider)
        {
            _dragSource = dragSource;
            _provider = provider;
            dragSource.PreviewMouseLeftButtonDown += OnMouseDown;
            dragSource.PreviewMouseMove += OnMouseMove;
            dragSource.GiveFeedback += (sender, e) => _provider.DragSource_GiveFeedback(sender, e);
        }

        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            _startPoint = e.GetPosition(_dragSource);
            _supported = _provider.IsSupportedContainerAndObject(true, sender, e.Source, e.OriginalSource);
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (!_supported || e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }
            Vector moved = e.GetPosition(_dragSource) - _startPoint;
            if (System.Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance &&
                System.Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance)
            {
                return;
            }
            _supported = false;
            var data = new DataObject();
            _provider.SetData(ref data);
            DragDropEffects result = DragDrop.DoDragDrop(_dragSource, data, _provider.AllowedEffects);
            _provider.DoDragDrop_Done(result);
        }
    }
}
