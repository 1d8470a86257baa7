/*
 * Stores editor settings as name=value lines in a per-user text file, reading the whole file on
 * every get and rewriting it on every set. Values pass through type converters with the invariant
 * culture. Window placement is stored as four semicolon-separated numbers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;

namespace VASnippetEditor
{
    /// <summary>
    /// The editor's settings as name=value lines in a file of the user's application data.
    /// </summary>
    internal static class AppSettings
    {
        internal static string SettingsFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "VASnippetEditor", "Settings.txt");

        private static Dictionary<string, string> Read()
        {
            if (!File.Exists(SettingsFile))
            {
                return new Dictionary<string, string>();
            }
            // Lines without '=' are skipped, and the name is the text before the first '='. For a
            // repeated name the last line wins. For example, 'a=1=2' gives name 'a' and value
            // '1=2'.
            return File.ReadAllLines(SettingsFile).Where(l => l.Contains('='))
                .GroupBy(l => l.Substring(0, l.IndexOf('='))).ToDictionary(g => g.Key, g => g.Last().Substring(g.Key.Length + 1));
        }

        public static T GetDialogSetting<T>(string name, T defaultValue)
        {
            string value;
            if (Read().TryGetValue(name, out value))
            {
                try
                {
                    // A value the converter cannot read falls back to the default instead of
                    // throwing.
                    return (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromInvariantString(value);
                }
                catch (Exception)
                {
                }
            }
            return defaultValue;
        }

        public static void SetDialogSetting<T>(string name, T value)
        {
            Dictionary<string, string> settings = Read();
            settings[name] = TypeDescriptor.GetConverter(typeof(T)).ConvertToInvariantString(value);
            // The folder is created first because writing the file would fail if it did not exist
            // yet.
            Directory.CreateDirectory(Path.GetDirectoryName(SettingsFile));
            File.WriteAllLines(SettingsFile, settings.Select(s => s.Key + "=" + s.Value));
        }

        public static void SaveWindowPlacement(Window window, string name)
        {
            // Saved as 'Left;Top;Width;Height', for example '100;50;800;600'.
            SetDialogSetting(name, string.Join(";", new[] { window.Left, window.Top, window.Width, window.Height }.Select(v => v.ToString(CultureInfo.InvariantCulture))));
        }

        public static void LoadWindowPlacement(Window window, string name)
        {
            string[] values = GetDialogSetting(name, string.Empty).Split(';');
            double[] numbers = new double[4];
            // The placement is applied only when exactly four parts all parse; a missing or
            // damaged setting leaves the window as it is. All drives the lazy Select, so TryParse
            // fills numbers in order and stops at the first failure.
            if (values.Length == 4 && values.Select((v, i) => double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out numbers[i])).All(ok => ok))
            {
                window.Left = numbers[0];
                window.Top = numbers[1];
                window.Width = numbers[2];
                window.Height = numbers[3];
            }
        }
    }
}
