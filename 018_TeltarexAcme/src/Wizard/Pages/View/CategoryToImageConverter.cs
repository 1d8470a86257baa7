/*
 * Maps a category name to the pack URI of its icon resource, for use in one-way WPF bindings.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Teltarex.Acme.Wizard.Pages.View
{
    /// <summary>
    /// The converter returns the URI as a string, so the binding target has to turn that string
    /// into an image source.
    /// </summary>
    public class CategoryToImageConverter : IValueConverter
    {
        /// <summary>
        /// The match is an exact, case-sensitive string comparison. For example, "Sensors" yields
        /// the sensor.png URI, while "sensors", an unknown name or a non-string value all yield the
        /// wifi.png URI.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string category = value as string;

            // This default covers a null or non-string value, which skips the switch entirely.
            string uri = "/Acme;component/Resources/wifi.png";

            if (category != null)
            {
                switch (category)
                {
                    case "Wireless":
                        uri = "/Acme;component/Resources/wifi.png";
                        break;
                    case "I/O":
                        uri = "/Acme;component/Resources/io.png";
                        break;
                    case "Communication":
                        uri = "/Acme;component/Resources/communication.png";
                        break;
                    case "Debug":
                        uri = "/Acme;component/Resources/debugger.png";
                        break;
                    case "Interrupt":
                        uri = "/Acme;component/Resources/interrupt.png";
                        break;
                    case "Control":
                        uri = "/Acme;component/Resources/control.png";
                        break;
                    case "Getting started":
                        uri = "/Acme;component/Resources/getstarted.png";
                        break;
                    case "Calendar":
                        uri = "/Acme;component/Resources/calendar.png";
                        break;
                    case "Graphics":
                        uri = "/Acme;component/Resources/graphics.png";
                        break;
                    case "RTOS":
                        uri = "/Acme;component/Resources/rtos.png";
                        break;
                    case "Sensors":
                        uri = "/Acme;component/Resources/sensor.png";
                        break;
                    case "Timers":
                        uri = "/Acme;component/Resources/timer.png";
                        break;
                    case "Touch":
                        uri = "/Acme;component/Resources/touch.png";
                        break;
                    case "USB":
                        uri = "/Acme;component/Resources/usb.png";
                        break;
                    case "Memory":
                        uri = "/Acme;component/Resources/memory.png";
                        break;
                    case "Power":
                        uri = "/Acme;component/Resources/power.png";
                        break;
                    case "Analog":
                        uri = "/Acme;component/Resources/analog.png";
                        break;
                    case "Bluetooth":
                        uri = "/Acme;component/Resources/bluetooth.png";
                        break;
                    case "Cryptography":
                        uri = "/Acme;component/Resources/crypto.png";
                        break;
                    // Any category not listed falls back to the same icon as "Wireless", so an
                    // unexpected name still shows an image rather than nothing.
                    default:
                        uri = "/Acme;component/Resources/wifi.png";
                        break;
                }
            }
            return uri;
        }

        /// <summary>
        /// Only source-to-target conversion is supported; a two-way binding that writes back
        /// through this converter throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
