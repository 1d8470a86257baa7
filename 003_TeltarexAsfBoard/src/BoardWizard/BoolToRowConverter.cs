using System;
using System.Windows.Data;
using System.Globalization;

namespace Teltarex.Asf_Board.BoardWizard
{
    // Convert true false to Row 1 and Row 2 respectively
    public class BoolToRowConverter : IValueConverter
    {
        public object Convert(Object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Maps true to row 1 and false to row 2; a value that is not a bool throws an invalid
            // cast.
            return ((bool)value) ? 1 : 2;
        }

        public object ConvertBack(Object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null; // we have no need for this as we don't use TwoWay or back mode
        }
    }
}
