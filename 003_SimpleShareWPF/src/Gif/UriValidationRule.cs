/*
 * Rejects a null bound value with the message "Null Value" and accepts every other value,
 * including empty strings.
 */
using System.Globalization;
using System.Windows.Controls;

namespace SimpleShareWPF.Gif
{
    public class UriValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (value == null)
            {
                return new ValidationResult(false, "Null Value");
            }

            return new ValidationResult(true, null);
        }
    }
}
