/*
 * Adapts the ValidationHelper checks to WPF binding validation. Each rule turns the bound value
 * into text, with null becoming an empty string, and calls one helper. When the helper returns
 * true, the rule returns a failing ValidationResult. The failure carries the rule's own
 * ErrorMessage rather than the helper's error text, so whoever configures the rule supplies the
 * message.
 */
using System.Globalization;
using System.Windows.Controls;


namespace Fdk.Common.ValidationRule
{
    /// <summary>
    /// Null unless set, in which case a failed result carries null error content.
    /// </summary>
    public abstract class ValidationRuleEx : System.Windows.Controls.ValidationRule
    {
        public string ErrorMessage { get; set; }
    }

    public class GuidValidationRule : ValidationRuleEx
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            ValidationResult retVal = new ValidationResult(true, null);

            string error;

            // Fails for text that is not a GUID, for an empty value, and for a valid GUID that
            // contains any capital letter.
            if (ValidationHelper.GuidValidation((value ?? string.Empty).ToString(), out error))
            {
                retVal = new ValidationResult(false, ErrorMessage);
            }

            return retVal;
        }
    }

    public class EmptyStringValidationRule : ValidationRuleEx
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            ValidationResult retVal = new ValidationResult(true, null);

            string error;

            // Text of only whitespace, such as "   ", fails because the helper uses
            // IsNullOrWhiteSpace.
            if (ValidationHelper.EmptyStringValidation((value ?? string.Empty).ToString(), out error))
            {
                retVal = new ValidationResult(false, ErrorMessage);
            }

            return retVal;
        }
    }

    public class FileNameValidationRule : ValidationRuleEx
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            ValidationResult retVal = new ValidationResult(true, null);

            // Fails for blank text or any character from Path.GetInvalidFileNameChars, for example
            // "a/b" or "x:y".
            if (ValidationHelper.FileNameValidation((value ?? string.Empty).ToString()))
            {
                retVal = new ValidationResult(false, ErrorMessage);
            }

            return retVal;
        }
    }

    public class AuthorValidationRule : ValidationRuleEx
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            ValidationResult retVal = new ValidationResult(true, null);

            string error;

            // Only letters, digits, '_' and '-' pass, so "my-org_1" is valid while "my org" fails
            // on the space; blank text fails too.
            if (ValidationHelper.AuthorValidation((value ?? string.Empty).ToString(), out error))
            {
                retVal = new ValidationResult(false, ErrorMessage);
            }

            return retVal;
        }
    }

    public class FileNotFoundValidationRule : ValidationRuleEx
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            ValidationResult retVal = new ValidationResult(true, null);

            // Blank text passes because the helper checks File.Exists only for non-blank input; a
            // path to a missing file fails.
            if (ValidationHelper.FileNotFoundValidation((value ?? string.Empty).ToString()))
            {
                retVal = new ValidationResult(false, ErrorMessage);
            }

            return retVal;
        }
    }

    public class InvalidDirectoryValidationRule : ValidationRuleEx
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            ValidationResult retVal = new ValidationResult(true, null);

            // Needs non-blank text, legal path characters and a rooted path, so "C:\out" passes
            // and "bin\out" fails.
            if (ValidationHelper.InvalidDirectoryValidation((value ?? string.Empty).ToString()))
            {
                retVal = new ValidationResult(false, ErrorMessage);
            }

            return retVal;
        }
    }

    public class InvalidUriValidationRule : ValidationRuleEx
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            ValidationResult retVal = new ValidationResult(true, null);

            string error;

            if (ValidationHelper.InvalidUriValidation((value ?? string.Empty).ToString(), out error))
            {
                retVal = new ValidationResult(false, ErrorMessage);
            }

            return retVal;
        }
    }

    public class VersionValidationRule : ValidationRuleEx
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            ValidationResult retVal = new ValidationResult(true, null);

            string error;
            // Version.TryParse needs two to four numeric parts, so "1.0" and "1.0.0" pass while
            // "1" and an empty value fail.
            if (ValidationHelper.VersionValidation((value ?? string.Empty).ToString(), out error))
            {
                retVal = new ValidationResult(false, ErrorMessage);
            }
            return retVal;
        }
    }
}
