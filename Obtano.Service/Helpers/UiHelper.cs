using System;
using System.Linq;
using System.Windows;
using System.Windows.Interop;

namespace Obtano.Service.Helpers
{
    public static class UiHelper
    {
        #region Methods (2) 

        // Public Methods (2) 

        /// <summary>
        /// Gets the window handle (HWND) of a window from a Window Class.
        /// </summary>
        /// <param name="window">The window to obtain the handle for.</param>
        /// <returns>A handle for the window if it is found in the current application, otherwise <c>IntPtr.Zero</c>.</returns>
        public static IntPtr GetHandle(Window window)
        {
            // Returns IntPtr.Zero for a window that does not belong to the current application.
            if (Application.Current.Windows.OfType<Window>().Contains(window))
            {
                // EnsureHandle creates the native window handle if it does not exist yet, so this
                // works before the window has been shown.
                return new WindowInteropHelper(window).EnsureHandle();
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Makes a window inactive, so if the window gets shown it will not steal focus.
        /// </summary>
        /// <param name="window">The window to change.</param>
        public static void MakeWindowInactive(Window window)
        {
            var hwnd = GetHandle(window);
            var oldExStyle = WinApiHelper.GetWindowLong(hwnd, -20);
            // The new flags are ORed into the existing extended style, so all bits already set are
            // kept and repeated calls leave the style unchanged.
            var newExStyle = oldExStyle | 0x08000000 | 0x40000000;
            WinApiHelper.SetWindowLong(hwnd, -20, newExStyle);
        }

        #endregion Methods 
    }
}
