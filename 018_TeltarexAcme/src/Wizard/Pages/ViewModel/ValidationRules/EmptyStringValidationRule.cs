/*
 * Rejects null or empty text with the message "Empty string is not allowed"; any other string
 * passes, including one made only of spaces.
 */
namespace Teltarex.Acme.Wizard.Pages.ViewModel.ValidationRules
{
  using System.Globalization;
  using System.Windows.Controls;

  public class EmptyStringValidationRule : ValidationRule
  {
    public override ValidationResult Validate(object value, CultureInfo cultureInfo)
    {
      var str = (string)value;
      if (string.IsNullOrEmpty(str))
      {
        return new ValidationResult(false, "Empty string is not allowed");
      }

      return ValidationResult.ValidResult;
    }
  }
}
