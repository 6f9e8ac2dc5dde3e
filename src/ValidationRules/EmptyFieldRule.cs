/*
 * WPF validation rule that rejects a null or empty string with a message asking for the field to
 * be filled.
 */
using System.Windows.Controls;
using System.Globalization;

namespace MetaVideoEditorEvolved.ValidationRules
{
    public class EmptyFieldRule : ValidationRule
    {
        public EmptyFieldRule() { }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // A value that is not a string becomes null here, so it also fails.
            string s = value as string;

            if (string.IsNullOrEmpty(s))
            {
                return new ValidationResult(false, "La zone doit être remplie");
            }

            return ValidationResult.ValidResult;
        }
    }
}
