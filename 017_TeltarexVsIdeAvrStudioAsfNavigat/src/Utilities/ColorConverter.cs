/*
 * Multi-binding converter for tree node text color. A status of "Red" yields a red brush. Any
 * other status binds the TextBlock's foreground to the theme's tool window text color and returns
 * null, so that color follows theme changes.
 */
#region Using directives

using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Microsoft.VisualStudio.PlatformUI;
using Microsoft.VisualStudio.Shell;
#endregion

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.Utilities
{
    public class ColorConverter : IMultiValueConverter
    {
        public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
        {
            /*
             * value[0]-- where is going to pass node.Status;
             * value[1]-- pass the TextBlock.Thus to update color authomatically change theme.
            */
             
            string treenode = (string)value[0];
            TextBlock textblock = value[1] as TextBlock;

            // Exact, case-sensitive match, so "red" goes to the theme branch.
            if(treenode == "Red")
            {
                return Brushes.Red;
            }
            else
            {  
                textblock.SetResourceReference(TextBlock.ForegroundProperty, VsBrushes.ToolWindowTextKey);  
                return null;
            }
        }
        // No use
        public Object[] ConvertBack(Object value, Type[] targetTypes, Object parameter, CultureInfo culture)
        {
            // Conversion is one-way; nothing is passed back to the bound sources.
            return null;
        }
    }
}
