/*
 * Adds to the partial GifWindow class a private delegate type for methods that take no arguments
 * and return nothing.
 */
using System.ComponentModel;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using SimpleShareWPF.WPFForm.History;
using CreateParams = System.Windows.Forms.CreateParams;
using DialogResult = System.Windows.Forms.DialogResult;
using UserControl = System.Windows.Controls.UserControl;

namespace SimpleShareWPF.Gif.View
{
    public partial class GifWindow : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Any parameterless void method of GifWindow can be wrapped in this type and invoked
        /// through it.
        /// </summary>
        private delegate void UpdateUIDelegate();
    }
}
