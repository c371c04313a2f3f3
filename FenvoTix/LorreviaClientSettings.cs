/*
 * Holds client connection settings (address, port, TLS flag, desktop id, idle limit in seconds)
 * and generates ids.
 */
using System;
using System.Security.Principal;

namespace FenvoTix
{
    public sealed class LorreviaClientSettings {
        public string Ip { get; set; }
        public int Port {get; set;}
        public bool UseTls {get; set;}
        public string DesktopId {get; set;}
        public int MaxIdleTimeS { get; set; }

        /// <summary>
        /// Joins the current Windows user's SID, an underscore and a new GUID, so each call returns
        /// a different id.
        /// </summary>
        public static string NewId() {
            using (WindowsIdentity currentUser = WindowsIdentity.GetCurrent())
            {
                var sid = currentUser.User;
                string id = sid.ToString() + "_" + Guid.NewGuid().ToString();
                return id;
            }
        } 
    }
}
