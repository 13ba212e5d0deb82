using System;
using System.Windows.Controls;

namespace SimpleShareWPF.ValidationRules
{
    public class DoubleRangeRule : ValidationRule
    {
        public double Min { get; set; }
        public double Max { get; set; }

        /// <summary>
        /// Empty text validates as 0, so it passes only when 0 lies within Min to Max. Parsing uses
        /// the current culture, not cultureInfo. A null or non-string value is caught and reported
        /// as illegal characters.
        /// </summary>
        public override ValidationResult Validate(object value,
            System.Globalization.CultureInfo cultureInfo)
        {
            double TestedValue=0;
            try
            {
                if (((string)value).Length > 0)
                {
                    TestedValue = Double.Parse((string)value);
                }
            }
            catch (Exception e)
            {
                return new ValidationResult(false, "Illegal characters or " + e.Message);
            }

            if ((TestedValue < this.Min) || (TestedValue > this.Max))
            {
                return new ValidationResult(false,
                    "Please enter value in the range: " + this.Min + " - " + this.Max + ".");
            }
            return ValidationResult.ValidResult;
        }
    }
}
