/*
 * Passes Visibility.Collapsed and then Visibility.Visible to the BooleanConverter base constructor
 * and adds no logic of its own.
 */
using System.Windows;

namespace SimpleShareWPF.Converters
{
    public class InverseBooleanToVisibilityConverter : BooleanConverter<Visibility>
    {
        public InverseBooleanToVisibilityConverter() :
            base(Visibility.Collapsed, Visibility.Visible)
        { }
    }
}
