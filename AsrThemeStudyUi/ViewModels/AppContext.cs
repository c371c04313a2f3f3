/*
 * The top-level view model. Its constructor hands the settings and the themes path to the
 * LearningManager singleton, together with a fresh temporary folder path. It exposes commands to
 * add files, scan a folder, add a mail account and exit. It also chooses the application icon from
 * the product name.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using AsrThemeStudy;
using AsrThemeStudyUi.Components;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using VocoProjectResources;
using MessageBox = System.Windows.Forms.MessageBox;
using OpenFileDialog = System.Windows.Forms.OpenFileDialog;

namespace AsrThemeStudyUi.ViewModels
{
    public sealed class AppContext : ObservableObject
    {
        internal AppContext(AsrSettings asrSettings, string newThemesPath)
        {
            LearningManager.Instance.AsrSettings = asrSettings;
            LearningManager.Instance.NewThemesPath = newThemesPath;
            // Each AppContext gets a unique folder name under the system temp path; this code only
            // builds the path and does not create the folder.
            LearningManager.Instance.TempPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

            InitializeCommands();
        }

        /// <summary>
        /// Exposes the singleton as an instance property so XAML can bind to it.
        /// </summary>
        public LearningManager LearningManager
        {
            get { return LearningManager.Instance; }
        }

        static public ImageSource ApplicationIcon
        {
            get
            {
                // Pick the version of Icon depending on product name
                Uri uriSource;
                // Ceasar and CeasarSdk share one icon; every other product gets the VOCO icon.
                switch (ResourceHelper.ProductName)
                {
                    case ProductNames.Ceasar:
                    case ProductNames.CeasarSdk:
                        uriSource = new Uri("pack://application:,,,/AsrThemeStudyUi;component/Ceasar.ico", UriKind.Absolute);
                        break;

                    default:
                        uriSource = new Uri("pack://application:,,,/AsrThemeStudyUi;component/VOCO-Icon.ico", UriKind.Absolute);
                        break;
                }

                var icoDecoder = BitmapDecoder.Create(uriSource,
                    BitmapCreateOptions.DelayCreation,
                    BitmapCacheOption.Default);
                // Uses the frame whose width is within 4 of 16, so between 12 and 20, or else the
                // smallest frame. For example, widths 16, 32, 48 give 16, and widths 24, 32 give
                // 24. SingleOrDefault throws if two frames fall in the range.
                var bitmapFrame = icoDecoder.Frames.SingleOrDefault(f => Math.Abs(f.Width - 16) <= 4) ??
                                  icoDecoder.Frames.OrderBy(f => f.Width).First();
                return bitmapFrame;
            }
        }

        public ICommand SelectFilesCommand { get; private set; }
        public ICommand ScanFolderCommand { get; private set; }
        public ICommand AddMailCommand { get; private set; }
        public ICommand ExitCommand { get; private set; }

        private void InitializeCommands()
        {
            ExitCommand = new RelayCommand(() =>
            {
                Application.Current.Shutdown();
            });

            SelectFilesCommand = new RelayCommand(() =>
            {
                var exts = LocalDocumentReader.Instance.SupportedExtensions;
                // Both file commands refuse to open a dialog when no extension is supported.
                if (!exts.Any())
                {
                    MessageBox.Show("Нет поддерживаемых форматов файлов.");
                    return;
                }

                var dlg = new OpenFileDialog
                {
                    Multiselect = true,
                    Filter = string.Format("Текстовые документы ({0})|{0}", string.Join(";", exts.Select(ext => "*." + ext)))
                };
                if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // The selected paths go to DataManager only when the user confirms with OK.
                    App.DataManager.AddFiles(dlg.FileNames);
                }
            });

            ScanFolderCommand = new RelayCommand(() =>
                {
                    var exts = LocalDocumentReader.Instance.SupportedExtensions;
                    if (!exts.Any())
                    {
                        MessageBox.Show("Нет поддерживаемых форматов файлов.");
                        return;
                    }

                    ScanFolderWindow.SearchFiles(exts);
                });

            // The ImapSettings comes from the command parameter and is passed to the dialog
            // unchanged.
            AddMailCommand = new RelayCommand<ImapSettings>(s =>
                {
                    new AddImapWindow(s).ShowDialog();
                });
        }
    }
}
