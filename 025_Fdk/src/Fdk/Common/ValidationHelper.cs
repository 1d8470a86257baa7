using System;
using System.IO;
using System.Linq;

namespace Fdk.Common
{
    public class ValidationHelper
    {
        /// <summary>
        /// This check checks if the incoming string is actually of type GUID which is not empty and has the
        /// correct format and no capital letters
        /// </summary>
        /// <param name="inputString">The input string to be validated</param>
        /// <param name="error">The error text, will be a non empty string if its an invalid GUID</param>
        /// <returns>
        /// 1. If the incoming string is not of GUID type then true is returned and error text set appropriately
        /// 2. If the incoming string is of GUID type and has capital letters then true is returned and error text is set appropriately 
        /// 3. If the incoming string is of GUID type then false is returned and error text is empty
        /// </returns>
        public static bool GuidValidation(string inputString, out string error)
        {
            // Every check here returns true when the input is invalid, which is the reverse of the
            // usual sense.
            bool retVal = false;
            Guid guidValue;
            // Guid.TryParse fails on null before HasCapitals runs, so HasCapitals never sees null.
            // Upper-case hex digits are rejected even though they parse; new ids are generated in
            // lower case for the same reason.
            if (!Guid.TryParse(inputString, out guidValue) || HasCapitals(inputString))
            {
                retVal = true;
            }
            error = retVal ? string.Format("Invalid value {0}", inputString) : string.Empty;
            return retVal;
            
        }

        /// <summary>
        /// This check checks if the incoming string is null or empty and returns true in that case otherwise returns false
        /// </summary>
        /// <param name="inputString">The input string to be validated</param>
        /// <param name="error">The error text, will be text if string is null or empty, otherwise empty string</param>
        /// <returns></returns>
        public static bool EmptyStringValidation(string inputString, out string error)
        {
            bool retVal = false;
            error = string.Empty;

            // Whitespace-only input counts as empty.
            if (string.IsNullOrWhiteSpace(inputString))
            {
                retVal = true;
                error = "The value cannot be empty";
            }

            return retVal;
        }

        /// <summary>
        /// This check checks if the incoming string has invalid file names (including empty or null values)
        /// </summary>
        /// <param name="inputString">The input string to be validated</param>
        /// <returns></returns>
        public static bool FileNameValidation(string inputString)
        {
            bool retVal = false;
            if (string.IsNullOrWhiteSpace(inputString))
            {
                retVal = true;
            }
            else if (Path.GetInvalidFileNameChars().Any((ch) => inputString.IndexOf(ch) >= 0))
            {
                retVal = true;
            }

            return retVal;
        }

        /// <summary>
        /// This check checks if the incoming string is use accepted for author/org name
        /// </summary>
        /// <param name="inputString">The input string to be validated</param>
        /// <param name="error">The error text, will be non empty if incoming string does not match regular expression specified</param>
        /// <returns></returns>
        public static bool AuthorValidation(string inputString, out string error)
        {
            bool retVal = false;
            if (string.IsNullOrWhiteSpace(inputString))
            {
                retVal = true;
            }
            else if (!(inputString.All(c => char.IsLetterOrDigit(c) || c == '_' || c == '-')))
            {
                retVal = true;
            }
            error = retVal ? string.Format("Invalid characters in {0}. Only Alphanumeric, '_' and '-' are allowed", inputString) : string.Empty;
            return retVal;
        }

        /// <summary>
        /// This check checks if file is present at the specified path
        /// </summary>
        /// <param name="inputString">The input string to be validated</param>
        /// <returns>If the incoming string is not null but is an invalid path then returns true else returns false</returns>
        public static bool FileNotFoundValidation(string inputString)
        {
            bool retVal = false;
            // An empty input passes, which makes this field optional. Only a non-empty path that
            // does not exist fails.
            if (!string.IsNullOrWhiteSpace(inputString))
            {
                if (!File.Exists(inputString))
                {
                    retVal = true;
                }
            }

            return retVal;
        }

        /// <summary>
        /// This check checks if the incoming string is a well formed rooted directory or not and returns true in that case otherwise returns false
        /// </summary>
        /// <param name="inputString">The input string to be validated</param>
        /// <returns>If the incoming string is not null but is not a well formed rooted directory then returns true else returns false</returns>
        public static bool InvalidDirectoryValidation(string inputString)
        {
            bool retVal = false;
            if (string.IsNullOrWhiteSpace(inputString))
            {
                retVal = true;
            }
            else if (inputString.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
            {
                retVal = true;
            }
            else if (!Path.IsPathRooted(inputString))
            {
                retVal = true;
            }

            return retVal;
        }

        /// <summary>
        /// This check checks if the incoming string is a well formed relative directory or not and returns true in that case otherwise returns false
        /// </summary>
        /// <param name="inputString">The input string to be validated</param>
        /// <returns>If the incoming string is not null but is not a well formed relative directory then returns true else returns false</returns>
        public static bool InvalidRelativePathValidation(string inputString)
        {
            bool retVal = false;
            if (string.IsNullOrWhiteSpace(inputString))
            {
                retVal = true;
            }
            else if (inputString.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
            {
                retVal = true;
            }

            return retVal;
        }

        /// <summary>
        /// This check check if the incoming string is a valid uri (including being empty, as supported by XSD) and
        /// returns false if its not valid
        /// </summary>
        /// <param name="inputString">The input string to validated</param>
        /// <param name="error">The error message that indicates to the user it is an invalid uri, only set if uri is not empty or null and it is an invalid url</param>
        /// <returns>
        ///     1. If input string is null or empty then false is set and error text is empty ( as supported by the XSD)
        ///     2. If input string is not null or empty and its not valid http uri then true is set and error text is set
        ///     3. If input string is   null or empty then false is set and error text is empty ( as supported by the XSD)
        /// </returns>
        public static bool InvalidUriValidation(string inputString, out string error)
        {
            bool retVal = false;
            // An empty URI is accepted, matching the XSD that allows an empty value.
            if (!string.IsNullOrWhiteSpace(inputString))
            {
                if (!IsValidHttpUrl(inputString))
                {
                    retVal = true;
                }
            }
            error = retVal ? string.Format("Invalid URI {0}", inputString) : string.Empty;

            return retVal;
        }

        /// <summary>
        /// This check checks if the incoming string is valid System.Version and returns false in that case otherwise returns true
        /// </summary>
        /// <param name="inputString">The input string</param>
        /// <param name="error">The error text, will be non empty if incoming string is not a valid System.Version</param>
        /// <returns>
        /// false if input is a valid System.Version.
        /// true if input is not a valid System.Version.
        /// </returns>
        public static bool VersionValidation(string inputString, out string error)
        {
            bool retVal = false;

            Version v;
            if (!Version.TryParse(inputString, out v))
            {
                retVal = true;
            }

            error = retVal ? string.Format("Invalid version {0}. Please specify a valid System.Version.", inputString) : string.Empty;

            return retVal;
        }

        #region Private methods

        /// <summary>
        ///  Checks whether the url is an absolute http or https uri
        /// </summary>
        /// <param name="url">The url string</param>
        /// <returns>true if a valid http uri</returns>
        private static bool IsValidHttpUrl(string url)
        {
            try
            {
                Uri uriResult;
                bool result = Uri.TryCreate(url, UriKind.Absolute, out uriResult);
                return uriResult != null && result && ( (uriResult.Scheme == Uri.UriSchemeHttp) || (uriResult.Scheme == Uri.UriSchemeHttps) );

            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The check checks that if the text has capital letters or not
        /// </summary>
        /// <param name="text"></param>
        /// <returns>If it has any capital letter then returns true else returns false</returns>
        private static bool HasCapitals(string text)
        {
            // Any upper-case letter counts, including 'A' to 'F' in hex digits.
            return text.Any(Char.IsUpper);
        }

        #endregion
    }

}
