/*
 * Byte-backed browser choice; Chromium is 0, the value the host tests to pick Chromium.
 */
namespace Teltarex.Acme.OptionsPage
{
    public enum StartBrowser : byte
    {
        Chromium,
        IE
    }
}
