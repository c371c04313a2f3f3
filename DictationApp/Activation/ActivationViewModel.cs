/*
 * Drives the activation dialog. At construction it reads one snapshot each of the protection and
 * update data, which the trial and update flags are computed from. It then shows one of four page
 * user controls. TryActivate checks that the key is present and well formed, then passes the key,
 * email and job to an Activator. The Activator's Completed, Cancelled and Failed events pick the
 * next page and which error message shows. Cancel and close stop the activator and end the window
 * through its DialogResult.
 */
namespace DictationApp.Activation
{
    using DictationApp.Activation.ViewModels;
    using DictationApp.Helpers;
    using GalaSoft.MvvmLight.CommandWpf;
    using System;
    using System.Windows;
    using System.Windows.Input;
    using WsCommands;
    using WsServer;

    public class ActivationViewModel : ModelWithWindowTitle
    {
        /// <summary>
        /// Window supplied by the caller; the commands end the dialog through its DialogResult and
        /// Close.
        /// </summary>
        private readonly Window _view;

        private object _page;
        private ProtectionData _data;
        private ProtectionData _updateData;
        private string _productKey = string.Empty;
        private string _email = string.Empty;
        private string _job = string.Empty;
        private int _daysLeft;
        private string _licenseType = string.Empty;
        private string _activationCount = string.Empty;
        private string _period = string.Empty;
        private bool _isInvalidFormatMessageVisible;
        private bool _isInvalidKeyMessageVisible;
        private bool _isInvalidEmptyMessageVisible;

        /// <summary>
        /// One Activator serves every attempt; TryActivate attaches the event handlers to it before
        /// each Activate call.
        /// </summary>
        private readonly Activator _activator = new Activator();

        private bool _isNoConnectionMessageVisible;

        public ActivationViewModel(Window view)
        {
            _view = view;

            this.TryActivateCommand = new RelayCommand(this.TryActivate);
            // Cancel is disabled once the trial has expired, so an expired user cannot dismiss the
            // dialog with a positive result.
            this.CancelCommand = new RelayCommand(this.Cancel, this.IsCancelable);

            this.FinishCommand = new RelayCommand(this.Finish);

            this.GoToFirstPageCommand = new RelayCommand(() => this.GoToPage(0));
            // ExitClose only sets DialogResult; on a window shown with ShowDialog, assigning
            // DialogResult closes it.
            this.CloseCommand = new RelayCommand(ExitClose);

            // Protection data is read once here; IsTrial, IsTrialExpired, IsUpdate and
            // IsUpdateExpired use these snapshots for the dialog's lifetime.
            this._data = DictationServerStarter.GetProtectionData();
            _updateData = DictationServerStarter.GetUpdateProtectionData();

            // The field is set directly, so no DaysLeft change is raised; the two derived flags
            // are raised explicitly instead.
            _daysLeft = _data.m_DaysLeft;
            this.RaisePropertyChanged(() => this.IsTrial);
            this.RaisePropertyChanged(() => this.IsTrialExpired);
            this.GoToPage(0);
        }

        public object Page
        {
            get => _page;

            set => this.Set(() => this.Page, ref _page, value);
        }

        public string ProductKey
        {
            set
            {
                // Editing the key hides all four error messages, so an old error does not stay
                // next to a changed key.
                this.Set(() => this.ProductKey, ref _productKey, value);
                this.IsInvalidFormatMessageVisible = false;
                this.IsInvalidKeyMessageVisible = false;
                this.IsInvalidEmptyKeyMessageVisible = false;
                this.IsNoConnectionMessageVisible = false;
            }

            get => _productKey;
        }

        public string Email
        {
            set => this.Set(() => this.Email, ref _email, value);

            get => _email;
        }

        public string Job
        {
            set => this.Set(() => this.Job, ref _job, value);

            get => _job;
        }

        public int DaysLeft
        {
            set => this.Set(() => this.DaysLeft, ref _daysLeft, value);

            get => _daysLeft;
        }

        public string LicenseType
        {
            set => this.Set(() => this.LicenseType, ref _licenseType, value);

            get => _licenseType;
        }

        public string ActivationCount
        {
            set => this.Set(() => this.ActivationCount, ref _activationCount, value);

            get => _activationCount;
        }

        public string Period
        {
            set => this.Set(() => this.Period, ref _period, value);

            get => _period;
        }

        public bool IsInvalidEmptyKeyMessageVisible
        {
            set => this.Set(() => this.IsInvalidEmptyKeyMessageVisible, ref _isInvalidEmptyMessageVisible, value);

            get => _isInvalidEmptyMessageVisible;
        }

        public bool IsInvalidFormatMessageVisible
        {
            set => this.Set(() => this.IsInvalidFormatMessageVisible, ref _isInvalidFormatMessageVisible, value);

            get => _isInvalidFormatMessageVisible;
        }

        public bool IsInvalidKeyMessageVisible
        {
            set => this.Set(() => this.IsInvalidKeyMessageVisible, ref _isInvalidKeyMessageVisible, value);
            get => _isInvalidKeyMessageVisible;
        }

        public bool IsNoConnectionMessageVisible
        {
            set => this.Set(() => this.IsNoConnectionMessageVisible, ref _isNoConnectionMessageVisible, value);

            get => _isNoConnectionMessageVisible;
        }

        public bool IsUpdate => !IsUpdateExpired;

        /// <summary>
        /// Expired when there is no last-update timestamp or when zero or fewer days remain.
        /// </summary>
        public bool IsUpdateExpired => _updateData.m_LastUpdateTimestamp == null || _updateData.m_DaysLeft <= 0;

        /// <summary>
        /// Days only count for non-execution licenses: a PLT_EXECUTIONS license with a timestamp
        /// and m_DaysLeft 0 is still a trial, while any other type with 0 days is expired.
        /// </summary>
        public bool IsTrialExpired => _data.m_LastUpdateTimestamp == null
                   || (_data.m_LicenseType != ProtectionData.ProtectionLicenseType.PLT_EXECUTIONS && _data.m_DaysLeft <= 0);

        public bool IsTrial => !IsTrialExpired;

        public void TryActivate()
        {
            this.IsInvalidFormatMessageVisible = false;
            this.IsInvalidKeyMessageVisible = false;
            this.IsInvalidEmptyKeyMessageVisible = false;
            this.IsNoConnectionMessageVisible = false;

            // Null or empty key shows the empty-key message and refocuses the box; the cast
            // assumes the form page is the current page.
            if (string.IsNullOrEmpty(ProductKey))
            {
                this.IsInvalidEmptyKeyMessageVisible = true;
                (Page as ActivationFormUserControl).ProductKeyTextBox.Focus();
                return;
            }

            if (CheckProductKey())
            {
                // The progress page is shown before Activate starts, so each result event moves
                // away from it: complete to finish, cancelled or failed back to the form.
                this.GoToPage(1);
                _activator.Completed += this.ActivationComplete;
                _activator.Cancelled += this.ActivationBroken;
                _activator.Failed += this.ActivationFailed;
                _activator.Activate(ProductKey, Email, Job);
            }
            else
            {
                // A non-empty key that fails the pattern shows the format message without
                // contacting the activator.
                this.IsInvalidFormatMessageVisible = true;
                (Page as ActivationFormUserControl).ProductKeyTextBox.Focus();
            }
        }

        public void Cancel()
        {
            // Stops any running activation before closing with a positive result.
            _activator.Cancel();
            _view.DialogResult = true;
            _view.Close();
        }

        private bool IsCancelable() => !IsTrialExpired;
        private void ExitClose()
        {
            _activator.Cancel();
            // Result is true while the trial is still valid and false once it has expired.
            _view.DialogResult = IsCancelable();
        }

        public void Finish()
        {
            _view.DialogResult = true;
            _view.Close();
        }

        public ICommand TryActivateCommand { private set; get; }

        public ICommand CancelCommand { private set; get; }

        public ICommand FinishCommand { private set; get; }
        public ICommand CloseCommand { private set; get; }

        public ICommand GoToFirstPageCommand { private set; get; }

        /// <summary>
        /// 0 form, 1 progress, 2 finish, 3 broken; any other index leaves Page unchanged. Each call
        /// builds a new control instance.
        /// </summary>
        private void GoToPage(int index)
        {
            if (index == 0)
                Page = new ActivationFormUserControl();
            else if (index == 1)
                Page = new ActivationProcessUserControl();
            else if (index == 2)
                Page = new ActivationFinishUserControl();
            else if (index == 3)
                Page = new ActivationBrokenUserControl();

        }

        /// <summary>
        /// Five alphanumeric groups of 8, 4, 4, 4 and 12 characters joined by hyphens, 36
        /// characters in all, e.g. "ABCD1234-ab12-CD34-ef56-0123456789AB". TryActivate rejects null
        /// keys before this runs.
        /// </summary>
        private bool CheckProductKey()
            => System.Text.RegularExpressions.Regex.IsMatch(
                ProductKey,
                @"^[a-zA-Z0-9]{8}[\-][a-zA-Z0-9]{4}[\-][a-zA-Z0-9]{4}[\-][a-zA-Z0-9]{4}[\-][a-zA-Z0-9]{12}$");


        private void ActivationComplete(object sender, EventArgs args)
        {
            // Marks the app as needing a restart before showing the finish page.
            AboutDataHelper.Instance.RequiresRestart = true;
            this.GoToPage(2);
        }

        private void ActivationBroken(object sender, EventArgs args)
        {
            // A cancelled activation is reported as a connection problem on the form page.
            IsNoConnectionMessageVisible = true;
            this.GoToPage(0);
        }

        private void ActivationFailed(object sender, EventArgs args)
        {
            // A failed activation is reported as an invalid key on the form page.
            IsInvalidKeyMessageVisible = true;
            this.GoToPage(0);
        }
    }
}
