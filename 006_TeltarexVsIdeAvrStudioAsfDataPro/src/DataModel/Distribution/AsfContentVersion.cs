/*
 * Describes one content version and compares instances by value. Two instances are equal when all
 * six properties match, and strings go through object.Equals, so two nulls count as equal. Setters
 * are private, so the hash code cannot change after construction.
 */
namespace Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution
{
    public class AsfContentVersion
    {
        /// <summary>
        /// In the parameter list, description comes second, before helpUrl, which differs from the
        /// order of the assignments below.
        /// </summary>
        public AsfContentVersion(string versionText, string description, string helpUrl, string locator, string contentCacheFilePath, bool isVisible)
        {
            VersionText = versionText;
            HelpUrl = helpUrl;
            Locator = locator;
            ContentCacheFilePath = contentCacheFilePath;
            Description = description;
            IsVisible = isVisible;
        }

        public string VersionText { get; private set; }

        public string HelpUrl { get; private set; }

        public string Locator { get; private set; }

        public string ContentCacheFilePath { get; private set; }

        public string Description { get; private set; }

        public bool IsVisible { get; private set; }

        public bool Equals(AsfContentVersion other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;
            return Equals(other.VersionText, VersionText) && Equals(other.HelpUrl, HelpUrl) && 
                    Equals(other.Locator, Locator) && Equals(other.ContentCacheFilePath, ContentCacheFilePath) && 
                    Equals(other.Description, Description) && Equals(other.IsVisible, IsVisible);
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The exact type is required, so an instance of a derived class is never equal to an
            // AsfContentVersion.
            if (obj.GetType() != typeof (AsfContentVersion)) return false;
            return Equals((AsfContentVersion)obj);
        }

        public override int GetHashCode()
        {
            // Combines the same six fields that Equals uses, so equal instances hash alike.
            // Multiplying by 397 and XOR-ing mixes the fields, unchecked lets the product wrap on
            // overflow, and a null field adds 0. Example: all strings null and IsVisible false
            // give 0.
            unchecked
            {
                int result = (VersionText != null ? VersionText.GetHashCode() : 0);
                result = (result*397) ^ (HelpUrl != null ? HelpUrl.GetHashCode() : 0);
                result = (result*397) ^ (Locator != null ? Locator.GetHashCode() : 0);
                result = (result*397) ^ (ContentCacheFilePath != null ? ContentCacheFilePath.GetHashCode() : 0);
                result = (result * 397) ^ (Description != null ? Description.GetHashCode() : 0);
                result = (result * 397) ^ IsVisible.GetHashCode();
                return result;
            }
        }
    }
}
