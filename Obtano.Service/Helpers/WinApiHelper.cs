using System;
using System.Runtime.InteropServices;
using System.Windows;

namespace Obtano.Service.Helpers
{
    /// <summary>
    /// Стили окон через user32.
    /// </summary>
    public static class WinApiHelper
    {
        private const int GWL_STYLE = -16;
        private const int WS_SYSMENU = 0x00080000;

        [DllImport("user32.dll", SetLastError = true)]
        public static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        /// <summary>
        /// Убирает у окна кнопку закрытия (системное меню).
        /// </summary>
        public static void DisableCloseButton(Window window)
        {
            var hwnd = UiHelper.GetHandle(window);
            SetWindowLong(hwnd, GWL_STYLE, GetWindowLong(hwnd, GWL_STYLE) & ~WS_SYSMENU);
        }
    }
}
