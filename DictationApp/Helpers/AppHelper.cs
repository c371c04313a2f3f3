/*
 * Static access points for the running WPF application: the App instance and its ClientController,
 * product-specific icons and pictures, and the executable assembly with its path. Icon properties
 * pick a resource by ResourceHelper.ProductName and decode it on every read. Ceasar and
 * CeasarDraft share icons, and Voco or any unknown product falls back to the VOCO set. Controller
 * queries go through GetApplication, so they yield null or false when the current application is
 * not an App.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Media.Imaging;

using WsClient;

using VocoProjectResources;

namespace DictationApp.Helpers
{
    internal static class AppHelper
    {
        public static bool IsAsrStarted
        {
            get
            {
                // True only when a controller exists and its engine mode is ON; the short-circuit
                // keeps Mode from being read on a null controller.
                return IsControllerCreated && GetController().Mode == Processor.EngineState.ON;
            }
        }

        public static bool IsControllerCreated
        {
            get
            {
                return GetController() != null;
            }
        }

        public static bool IsCommandsVisible 
        {
            get
            {
                return Obtano.Service.ServiceManager.Instance.IsCommandsWindowVisible;
            }
        }

        public static System.Windows.Media.ImageSource ApplicationIcon
        {
            get 
            {
                Uri iconUri;
                switch (ResourceHelper.ProductName)
                {
                    case ProductNames.CeasarDraft:
                    case ProductNames.Ceasar:
                        iconUri = new Uri("pack://application:,,,/DictationApp;component/Ceasar.ico", UriKind.Absolute);
                        break;
                    case ProductNames.Voco:
                    default:
                        iconUri = new Uri("pack://application:,,,/DictationApp;component/VOCO-Icon.ico", UriKind.Absolute);
                        break;
                }
                var iconDecoder = BitmapDecoder.Create(iconUri, BitmapCreateOptions.DelayCreation, BitmapCacheOption.Default);
                // Picks the one frame between 12 and 20 px wide; if none exists, the narrowest
                // frame is used. An icon with two frames in that range, e.g. 16 and 20, makes
                // SingleOrDefault throw, so each icon must have at most one such frame.
                var bestBitmap = 
                    iconDecoder.Frames.SingleOrDefault(f => Math.Abs(f.Width - 16.0) <= 4.0)
                    ?? iconDecoder.Frames.OrderBy(f => f.Width).First();

                return bestBitmap;
            }
        }

        public static System.Windows.Media.ImageSource TrayApplicationIcon
        {
            get
            {
                Uri iconUri;
                switch (ResourceHelper.ProductName)
                {
                    case ProductNames.CeasarDraft:
                    case ProductNames.Ceasar:
                        iconUri = new Uri("pack://application:,,,/DictationApp;component/Assets/Ceasar_tray.ico", UriKind.Absolute);
                        break;
                    case ProductNames.Voco:
                    default:
                        iconUri = new Uri("pack://application:,,,/DictationApp;component/Assets/VOCO-Icon_tray.ico", UriKind.Absolute);
                        break;
                }
                var iconDecoder = BitmapDecoder.Create(iconUri, BitmapCreateOptions.DelayCreation, BitmapCacheOption.Default);
                // Same frame rule as ApplicationIcon.
                var bestBitmap =
                    iconDecoder.Frames.SingleOrDefault(f => Math.Abs(f.Width - 16.0) <= 4.0)
                    ?? iconDecoder.Frames.OrderBy(f => f.Width).First();

                return bestBitmap;
            }
        }

        public static System.Windows.Media.ImageSource TrayLoadingApplicationIcon
        {
            get
            {
                Uri iconUri;
                switch (ResourceHelper.ProductName)
                {
                    case ProductNames.CeasarDraft:
                    case ProductNames.Ceasar:
                        iconUri = new Uri("pack://application:,,,/DictationApp;component/Assets/Ceasar_tray_loading.ico", UriKind.Absolute);
                        break;
                    case ProductNames.Voco:
                    default:
                        iconUri = new Uri("pack://application:,,,/DictationApp;component/Assets/VOCO-Icon_tray_loading.ico", UriKind.Absolute);
                        break;
                }
                var iconDecoder = BitmapDecoder.Create(iconUri, BitmapCreateOptions.DelayCreation, BitmapCacheOption.Default);
                // Same frame rule as ApplicationIcon.
                var bestBitmap =
                    iconDecoder.Frames.SingleOrDefault(f => Math.Abs(f.Width - 16.0) <= 4.0)
                    ?? iconDecoder.Frames.OrderBy(f => f.Width).First();

                return bestBitmap;
            }
        }

        public static System.Windows.Media.ImageSource AboutPicture
        {
            get
            {
                Uri iconUri;
                // Unlike the icons, the about picture differs between Ceasar and CeasarDraft.
                switch (ResourceHelper.ProductName)
                {
                    case ProductNames.Ceasar:
                        iconUri = new Uri("pack://application:,,,/DictationApp;component/Assets/ceasar-about.png", UriKind.Absolute);
                        break;
                    case ProductNames.CeasarDraft:
                        iconUri = new Uri("pack://application:,,,/DictationApp;component/Assets/ceasart-about.jpg", UriKind.Absolute);
                        break;
                    case ProductNames.Voco:
                    default:
                        iconUri = new Uri("pack://application:,,,/DictationApp;component/Assets/VOCO-About-pic.png", UriKind.Absolute);
                        break;
                }
                return new BitmapImage(iconUri);
            }
        }

        public static App GetApplication()
        {
            // Null when Application.Current is absent or is not this app's App type.
            var app = App.Current as App;
            return app;
        }

        public static ClientController GetController()
        {
            var app = GetApplication();
            return app == null ? null : app.controller;
        }

        public static Assembly FindExecutableAssembly()
        {
            // Scans loaded assemblies that have an entry point for a type named after the assembly
            // plus ".App" that derives from Application; for example, assembly DictationApp must
            // contain DictationApp.App. Returns the first match, or null.
            return
                (from item in AppDomain.CurrentDomain.GetAssemblies()
                 where item.EntryPoint != null
                 select new { item, applicationType = item.GetType(item.GetName().Name + ".App", false) } into a
                 where a.applicationType != null && typeof(System.Windows.Application).IsAssignableFrom(a.applicationType)
                 select a.item).FirstOrDefault();
        }

        public static string FindExecutablePath()
        {
            var asm = FindExecutableAssembly();
            // Location of that assembly, or null when none matches.
            return asm == null ? null : asm.Location;
        }
    }
}
