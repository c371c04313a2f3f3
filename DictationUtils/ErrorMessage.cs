/*
 * Holds a snapshot of one error for the JSON bug report. The constructor takes the error text and
 * app name, and adds the OS and .NET versions and the user, license and version fields from the
 * AppUserData singleton. It also records the current time and puts the OS user and machine names
 * into param. The fields are public so Json.NET serializes them by name. The private constructor
 * gives deserialization a parameterless entry point.
 */
namespace DictationUtils
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Вспомогательный класс для генерации стектрейса исключения
    /// </summary>
    internal sealed class ErrorMessage
    {
        public string text;

        /// <summary>
        /// DateTime.ToFileTimeUtc - Remarks: When possible, UTC is meant for faster code execution.
        /// </summary>
        public long date;

        public string dateString;

        public string timeString;

        public string os;

        public string dotNet;

        public string userId;

        public string app;

        public string appVersion;

        public string userEmail;

        public string userName;

        public string activationKey;

        public string license;

        /// <summary>
        /// An open-ended key/value bag for extra details; the constructor fills two keys.
        /// </summary>
        public Dictionary<string, string> param = new Dictionary<string, string>();

        /// <summary>
        /// Формирование из исключения
        /// </summary>
        public ErrorMessage(string text, string app)
        {
            this.text = text;
            this.app = app;

            this.os = Environment.OSVersion.ToString();
            this.dotNet = Environment.Version.ToString();

            this.userId = AppUserData.instance.UserId;
            this.appVersion = AppUserData.instance.AppVersion.ToString();
            this.userEmail = AppUserData.instance.UserEmail;
            this.userName = AppUserData.instance.UserName;
            this.activationKey = AppUserData.instance.ActivationKey;
            this.license = AppUserData.instance.License;

            // One DateTime feeds all three time fields. date is a UTC file time; the two strings
            // are the UTC long date and long time in the current culture's format.
            DateTime dt = DateTime.Now;
            this.date = dt.ToFileTimeUtc();
            this.dateString = dt.ToUniversalTime().ToLongDateString();
            this.timeString = dt.ToUniversalTime().ToLongTimeString();

            this.param["OsUserName"] = AppUserData.instance.OsUserName;
            this.param["OsMachineName"] = AppUserData.instance.OsMachineName;
        }

        // Десерилизации из строки
        private ErrorMessage()
        {
        }
    }
}
