/*
 * Dialog that takes an IMAP login and password, lists the account's mailboxes and registers them
 * in App.DataManager. The constructor wraps the optional settings in a MailModel and puts the host
 * in the title. OnSave either shows validation errors or calls Scan. Scan gives
 * SplashWindow.DoAction three steps: one fetches mailbox names into _mailBoxes, one adds the
 * account and its new mailboxes and then closes with DialogResult true, and one handles errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using AsrThemeStudy;
using AsrThemeStudyUi.Documents;
using AsrThemeStudyUi.Services;

namespace AsrThemeStudyUi.Components
{
	public partial class AddImapWindow : Window
	{
		private List<string> _mailBoxes = new List<string>();
		public AddImapWindow(ImapSettings imapSettings = null)
		{
			Owner = Application.Current.MainWindow;
			this.MailModel = new MailModel(imapSettings);
			this.Title = this.MailModel.Settings != null && !string.IsNullOrEmpty(this.MailModel.Settings.Host) 
				? "Добавить почту - " + this.MailModel.Settings.Host : "Добавить почту";

			this.Loaded += delegate
				{
					// Binds the attached password property with data-error validation on every
					// change; OnPasswordChanged copies the typed text into MailModel.
					this.PasswordBox.SetBinding(PasswordBoxService.PasswordProperty, new Binding("Password")
						{
							ValidatesOnDataErrors = true, 
							UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
						});
				};

			InitializeComponent();
		}

		public MailModel MailModel { get; private set; }

		private void Scan()
		{
			SplashWindow.DoAction(
				"Сканирование почты",
				"Идет процесс сканирования почты...", 
				ct =>
					{
						this._mailBoxes = ImapMailReader.Instance.GetMailboxes(this.MailModel.Login, this.MailModel.Password, this.MailModel.Settings, ct);
					},
				() =>
					{
						EmailCategory node = App.DataManager.AddEmail(
							this.MailModel.Login, this.MailModel.Password, this.MailModel.Settings);

						// Only mailboxes with no existing item of the same Header are added. So if
						// an account already holds Inbox and the scan returns Inbox and Sent, just
						// Sent is added.
						foreach (EmailDocument document in this._mailBoxes.Where(mailbox => node.Items.All(n => n.Header != mailbox)).Select(mailbox => new EmailDocument(node, mailbox)))
						{
							node.Items.Add(document);
						}

						this.DialogResult = true;
						this.Close();
					},
				ex =>
					{
						// A socket error, and any other error except thread abort or cancellation,
						// each show a message and close the dialog; those two pass silently and
						// leave it open.
						if (ex is SocketException)
						{
							MessageBox.Show("Попытка установить соединение была безуспешной, т.к. удаленный компьютер не отвечает. Возможно, закрыт доступ к почте.");
							this.Close();
						}
						else if (!(ex is ThreadAbortException) && !(ex is OperationCanceledException))
						{
							MessageBox.Show("Ошибка подключения к почте");
							this.Close();
						}
					},
				false);
		}

		private void OnPasswordChanged(object sender, RoutedEventArgs e)
		{
			var passwordBox = sender as PasswordBox;
			if (passwordBox != null)
			{
				this.MailModel.Password = passwordBox.Password;
			}
		}

		private void OnSave(object sender, RoutedEventArgs e)
		{
			if (this.MailModel.IsValid)
			{
				Scan();
			}
			else
			{
				// Invalid input starts no scan; it only switches on error display.
				this.MailModel.CanValidate = true;
			}
		}

		private void OnCancel(object sender, RoutedEventArgs e)
		{
			this.Close();
		}
	}
}
