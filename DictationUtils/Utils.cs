namespace DictationUtils
{
    using System;
    using System.IO;
    using System.Runtime.InteropServices;

    public static class Utils
    {
        [DllImport("shell32.dll", SetLastError = true)]
        private static extern void SetCurrentProcessExplicitAppUserModelID([MarshalAs(UnmanagedType.LPWStr)] string appId);

        /// <summary>
        /// Иконки приложения в трее и на панели задач собираются под одним AppUserModelID
        /// </summary>
        public static void TraySettings()
        {
            SetCurrentProcessExplicitAppUserModelID(HardcodedSettings.APP_USER_MODEL_ID);
        }

        /// <summary>
        /// Указывают ли два пути на одну папку или файл
        /// </summary>
        public static bool PathEquality(string path1, string path2)
        {
            return string.Equals(Normalize(path1), Normalize(path2), StringComparison.OrdinalIgnoreCase);
        }

        private static string Normalize(string path)
        {
            return Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        }
    }
}
