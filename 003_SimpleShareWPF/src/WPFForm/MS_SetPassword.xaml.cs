/*
 * Collects a new password twice, checks that both entries are filled in and equal, then sends a
 * set-password request through SSTransactionManager on a background STA thread. The constructor
 * stores the user name, the old password and the domain URL, and takes the session cookie from the
 * AppConfig singleton when one exists. The request finishes through the SetPassword event, and
 * OnSetPassword moves that result back onto the UI thread with Dispatcher.BeginInvoke. On success
 * with a message longer than one character, the new password is saved into AppConfig and the
 * window closes; otherwise Submit is shown again so the user can retry. Pressing Enter starts the
 * same submission, but only while Submit is visible.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SimpleShareWPF.Configuration;
using SimpleShareWPF.Constant;
using SimpleShareWPF.Dialog;
using SimpleShareWPF.engine;

namespace SimpleShareWPF.WPFForm {
	/// <summary>
	///     Interaction logic for MS_SetPassword.xaml
	/// </summary>
	public partial class MS_SetPassword : Window {
		/// <summary>
		/// Only the three-argument constructor sets these fields; the parameterless constructor
		/// leaves them all null.
		/// </summary>
		private string UserName;
		private string oldPassword;
		private string DomainURL;
		private string SessionID;
		public MS_SetPassword() {
			InitializeComponent();
		}
		public MS_SetPassword(string UserName, string Password, string DomainURL) {
			InitializeComponent();
			AppConfig _appConfig = AppConfig.GetInstance();
			this.UserName = UserName;
			this.oldPassword = Password;
			this.DomainURL = DomainURL;
			if(_appConfig != null) {
				this.SessionID = _appConfig.SessionCookie;
			}
			if(CSharpAnalytics.AutoMeasurement.Client != null)
				CSharpAnalytics.AutoMeasurement.Client.TrackScreenView(this.GetType().Name);
		}
		/// <summary>
		/// DragMove throws when the left button is no longer pressed at call time, and the empty
		/// catch swallows that.
		/// </summary>
		private void grid1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
			try {
				if(e.ChangedButton == MouseButton.Left)
					this.DragMove();
			} catch { }
		}
		private void Submit_Click(object sender, RoutedEventArgs e) {
			if(textBox_password.Password != string.Empty && textBox_conformpassword.Password != string.Empty) {
				if(textBox_password.Password == textBox_conformpassword.Password) {
					SSTransactionManager tran = new SSTransactionManager();
					// Network availability is checked before any UI change, so a click while
					// offline leaves Submit visible and only shows a message.
					bool _nInterface = System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable();
					if(_nInterface) {
						// The handler is attached before the worker thread starts, so the
						// completion event cannot fire with no listener.
						tran.SetPassword += new SSTransactionManager.SetPasswordEventHandler(OnSetPassword);
						// Hiding Submit also disables the Enter shortcut in Window_KeyDown until
						// OnSetPassword makes Submit visible again.
						Submit.Visibility = System.Windows.Visibility.Hidden;
						progressBar.Visibility = System.Windows.Visibility.Visible;
						this.Cursor = Cursors.Wait;
						SetPassword _setpassObj = new SetPassword();
						_setpassObj.password = this.oldPassword;
						_setpassObj.confirmpassword = this.textBox_conformpassword.Password;
						_setpassObj.sessionID = SessionID;
						AppConfig _appConfig = AppConfig.GetInstance();
						// The configured server URL takes precedence, and the constructor's domain
						// URL is used only when no AppConfig instance exists.
						if(_appConfig != null) {
							_setpassObj.DomailURL = _appConfig.ServerURL;
						} else {
							_setpassObj.DomailURL = this.DomainURL;
						}
						// EncodeTransaction runs off the UI thread, so whatever it raises must not
						// touch controls directly.
						System.Threading.Thread _thread = new System.Threading.Thread(delegate() {
							tran.EncodeTransaction(_setpassObj);
						});
						_thread.SetApartmentState(System.Threading.ApartmentState.STA);
						_thread.Start();
					} else {
						CustomMessageBox _mesg = new CustomMessageBox();
						_mesg.MessageBox(Constant.Constant.No_Network);
					}
				} else {
					CustomMessageBox _mesg = new CustomMessageBox();
					_mesg.MessageBox("Passwords don't match.");
				}
			} else {
				CustomMessageBox _mesg = new CustomMessageBox();
				_mesg.MessageBox("Please provide a password.");
			}
		}
		public void OnSetPassword(bool error, string message) {
			// The event can arrive on the worker thread, so all control access is queued onto this
			// window's dispatcher.
			this.Dispatcher.BeginInvoke(new UpdateUIDelegate(delegate() {
				this.Cursor = Cursors.Arrow;
				if(error) {
					CustomMessageBox _mesg = new CustomMessageBox();
					_mesg.MessageBox("Unable to set password at this time. Please contact us at support@helpdesk.example and we will look at it right away.");
					Submit.Visibility = System.Windows.Visibility.Visible;
					progressBar.Visibility = System.Windows.Visibility.Collapsed;
				} else if(!error) {
					// A message of zero or one character counts as failure; for example, an empty
					// reply restores Submit and shows the error text.
					if(message.Length > 1) {
						CustomMessageBox _mesg = new CustomMessageBox();
						_mesg.MessageBox(message);
						AppConfig _appConfig = AppConfig.GetInstance();
						if(_appConfig != null) {
							_appConfig.Password = this.textBox_password.Password;
							_appConfig.Store();
						}
						this.Close();
					} else {
						Submit.Visibility = System.Windows.Visibility.Visible;
						progressBar.Visibility = System.Windows.Visibility.Collapsed;
						CustomMessageBox _mesg = new CustomMessageBox();
						_mesg.MessageBox("Unable to set password at this time. Please contact us at support@helpdesk.example and we will look at it right away.");
					}
				}
			}));
		}
		private void Window_KeyDown(object sender, KeyEventArgs e) {
			if(e.Key == Key.Return) {
				if(Submit.Visibility == Visibility.Visible) {
					// Null sender and event arguments are passed here, and Submit_Click reads
					// neither of them.
					Submit_Click(null, null);
				}
			}
		}
		private delegate void UpdateUIDelegate();
	}
}
