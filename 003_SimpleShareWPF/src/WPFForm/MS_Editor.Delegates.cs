/*
 * Declares a private parameterless delegate type in the editor window's partial class, usable to
 * wrap a block of UI-update code.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using SimpleShareWPF.WPFForm.History;

namespace SimpleShareWPF.WPFForm {
	/// <summary>
	///     Interaction logic for MS_Editor.xaml
	/// </summary>
	///
	public partial class MS_Editor : Window, IDisposable, System.ComponentModel.INotifyPropertyChanged {
		private delegate void UpdateUIDelegate();
	}
}
