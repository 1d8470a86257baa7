/*
 * Binding converter that maps a descriptive string to a packed resource icon path, choosing by
 * file extension or the word folder, with a generic text icon as fallback; only the forward
 * direction is implemented.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Teltarex.Acme.Wizard.Pages.View
{
    public class StringToFileTypeConverter : IValueConverter
    {
        ///
        /// Get the icon path for the item type described by the value
        ///
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            string str = value as string;

            // This keyword test ignores case, but the extension tests below do not, and a file
            // with no listed extension falls through to the text icon.
            if (str.ToLower().Contains("file"))
            {
                // Order matters: .cpp is tested before .c because any string with .cpp also
                // contains .c, so "File main.cpp" yields cpp.ico.
                if (str.Contains(".h"))
                    return "/Acme;component/Resources/h.ico";
                else if (str.Contains(".cpp"))
                    return "/Acme;component/Resources/cpp.ico";
                else if (str.Contains(".c"))
                    return "/Acme;component/Resources/c.ico";
                else if (str.Contains(".asm"))
                    return "/Acme;component/Resources/asm.ico";
            }

            if (str.ToLower().Contains("folder"))
                return "/Acme;component/Resources/folder.ico";
            else
                return "/Acme;component/Resources/Text.ico";
        }

        public Object ConvertBack(Object value, Type targetType,
        Object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
