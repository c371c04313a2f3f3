/*
 * A view model for an IMAP account form. It keeps Server, Port and UseSsl mirrored into an
 * ImapSettings object and validates the fields through IDataErrorInfo. A change to any ordinary
 * property raises Error, and a change to Error raises IsValid, so bindings to IsValid follow every
 * edit. When no settings are passed in, it starts in advanced mode with a new ImapSettings.
 */
using System.ComponentModel;
using System.Globalization;
using System.Text;
using AsrThemeStudy;
using GalaSoft.MvvmLight;

namespace AsrThemeStudyUi.Components
{
    public class MailModel : ObservableObject, IDataErrorInfo
    {
        private string _login;
        private string _password;
        private string _server;
        private string _port;
        private bool _canValidate;
        private bool _useSsl;

        private ImapSettings _settings;
        private bool _isAdvanced;

        public MailModel(ImapSettings imapSettings = null)
        {
            _login = string.Empty;
            _password = string.Empty;
            _server = string.Empty;
            _port = string.Empty;

            // IsAdvanced is true only when the caller supplies no settings.
            IsAdvanced = imapSettings == null;
            Settings = imapSettings ?? new ImapSettings();

            // These setters already copy each value back into Settings, so the three assignments
            // below write the same values again; the port text was produced with the invariant
            // culture, so int.Parse reads it back.
            Server = Settings.Host;
            Port = Settings.Port.ToString(CultureInfo.InvariantCulture);
            UseSsl = Settings.UseSsl;

            Settings.Host = Server;
            Settings.Port = int.Parse(Port);
            Settings.UseSsl = UseSsl;

            // Error is re-raised for every property except Error and IsValid; leaving those two
            // out keeps the handler from triggering itself forever.
            PropertyChanged += (sender, args) =>
                {
                    if (args.PropertyName == "Error")
                    {
                        RaisePropertyChanged(() => IsValid);
                    }

                    if (args.PropertyName != "Error" && args.PropertyName != "IsValid")
                    {
                        RaisePropertyChanged(() => Error);
                    }
                };
        }

        public string Login
        {
            get { return _login; }
            set
            {
                Set(() => Login, ref _login, value);
            }
        }

        public string Password
        {
            get { return _password; }
            set { Set(() => Password, ref _password, value); }
        }

        public string Server
        {
            get { return _server; }
            set
            {
                Set(() => Server, ref _server, value);
                // Settings must already be set, which the constructor does before it first assigns
                // Server.
                Settings.Host = value;
            }
        }

        public string Port
        {
            get { return _port; }
            set
            {
                Set(() => Port, ref _port, value);
                // неверный порт показывает проверка (this[columnName]), в настройках он не остаётся прежним
                int port;
                // Text that is not a number, such as "abc", stores 0 in Settings, while the text
                // itself stays in Port so that validation can report it.
                Settings.Port = int.TryParse(Port, out port) ? port : 0;
            }
        }

        public bool UseSsl
        {
            get { return _useSsl; }
            set
            {
                Set(() => UseSsl, ref _useSsl, value);
                Settings.UseSsl = value;

                int port;
                // When Settings.IsDefaultPort accepts the current port with the opposite SSL flag,
                // the port switches to 993 for SSL or 143 without it. A port that fails that check
                // keeps its value. Assigning Port goes through its setter, so Settings.Port
                // follows.
                if (int.TryParse(Port, out port) && Settings.IsDefaultPort(port, !value))
                {
                    port = UseSsl ? 993 : 143;
                    Port = port.ToString(CultureInfo.InvariantCulture);
                }
            }
        }

        public bool IsValid
        {
            // True when the full check below returns null, that is, when no field failed.
            get { return string.IsNullOrEmpty(Error); }
        }

        public bool CanValidate
        {
            get { return _canValidate; }
            set { Set(() => CanValidate, ref _canValidate, value); }
        }

        public ImapSettings Settings
        {
            get { return _settings; }
            set { Set(() => Settings, ref _settings, value); }
        }

        public bool IsAdvanced
        {
            get { return _isAdvanced; }
            set { Set(() => IsAdvanced, ref _isAdvanced, value); }
        }

        #region IDataErrorInfo

        public string Error
        {
            // A null column name makes the indexer check all four fields together.
            get { return this[null]; }
        }

        /// <summary>
        /// A null or empty name checks every field, a known name checks only that field, and any
        /// other name returns null.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                var result = new StringBuilder();

                if (string.IsNullOrEmpty(columnName) || columnName == "Login")
                {
                    if (string.IsNullOrEmpty(Login))
                    {
                        result.Append("Please enter a Login\n");
                    }
                }

                if (string.IsNullOrEmpty(columnName) || columnName == "Password")
                {
                    if (string.IsNullOrEmpty(Password))
                    {
                        result.Append("Please enter a Password\n");
                    }
                }

                if (string.IsNullOrEmpty(columnName) || columnName == "Server")
                {
                    if (string.IsNullOrEmpty(Server))
                    {
                        result.Append("Please enter a Server\n");
                    }
                }

                if (string.IsNullOrEmpty(columnName) || columnName == "Port")
                {
                    if (string.IsNullOrEmpty(Port))
                    {
                        result.Append("Please enter a Port\n");
                    }
                    else
                    {
                        int val;
                        // Text that is not an integer gets the same message as an empty port. The
                        // range is not checked, so "0" or "-5" passes.
                        if (!int.TryParse(Port, out val))
                        {
                            result.Append("Please enter a Port\n");
                        }
                    }
                }

                // Removes the last newline. For example, a missing login and password give "Please
                // enter a Login\nPlease enter a Password". With no errors the result is null.
                return result.Length > 0
                    ? result.Remove(result.Length - 1, 1).ToString()
                    : null;
            }
        }

        #endregion
    }
}
