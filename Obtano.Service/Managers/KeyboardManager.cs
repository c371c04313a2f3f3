using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;

namespace Obtano.Service.Managers {
  #region Aux Class

  internal class RawKeyEventArgs : EventArgs {
    public int VKCode { get; private set; }
    public Key Key { get; private set; }
    public ModifierKeys Modifiers { get; private set; }
    public Boolean Handled { get; set; }

    public RawKeyEventArgs(int VKCode, ModifierKeys modifiers) {
      this.VKCode = VKCode;
      Modifiers = modifiers;
      Key = KeyInterop.KeyFromVirtualKey(VKCode);
    }
  }

  #endregion

  #region Keyboard Manager

  internal sealed class KeyboardManager : ManagerBase {
    /// <summary>
    /// For HookNative
    /// </summary>
    private const Int32 WH_KEYBOARD_LL = 13;
    /// <summary>
    /// Underling event holder for KeyDown global event
    /// </summary>
    private EventHandler<RawKeyEventArgs> _keyDown;
    /// <summary>
    /// Holds on to the new KeyboardProc,
    /// to prevent it from going away without us doing an unhook first.
    /// </summary>
    private HookHandlerDelegate _callbackPtr;
    /// <summary>
    /// Pointer to where it's hooked up
    /// </summary>
    private IntPtr _hookPtr = IntPtr.Zero;

    #region Native Structs/Enums

    /// <summary>
    /// http://msdn.microsoft.com/en-us/library/dd375731%28v=VS.85%29.aspx
    /// </summary>
    public enum KeyEvent {
      WM_KEYDOWN = 256,
      WM_KEYUP = 257,
      WM_SYSKEYUP = 261,
      WM_SYSKEYDOWN = 260
    }

    private struct KBHookStruct {
      public int vkCode;
      public int scanCode;
      public int flags;
      public int time;
      public int dwExtraInfo;
    }

    #endregion

    #region Native Methods

    [DllImport("user32.dll", SetLastError = true)]
    private static extern IntPtr SetWindowsHookEx(Int32 idHook, HookHandlerDelegate callbackPtr, IntPtr hInstance, UInt32 dwThreadId);

    /// <summary>
    /// http://msdn.microsoft.com/en-us/library/ms644993%28v=VS.85%29.aspx
    /// </summary>
    [DllImport("user32.dll", SetLastError = true)]
    private static extern bool UnhookWindowsHookEx(IntPtr hhk);

    /// <summary>
    /// http://msdn.microsoft.com/en-us/library/ms644974%28v=VS.85%29.aspx
    /// </summary>
    [DllImport("user32.dll", SetLastError = true)]
    private static extern IntPtr CallNextHookEx(IntPtr hhk, Int32 nCode, IntPtr wParam, ref KBHookStruct lParam);

    /// <summary>
    /// http://msdn.microsoft.com/en-us/library/ms644986%28v=VS.85%29.aspx
    /// </summary>
    private delegate IntPtr HookHandlerDelegate(Int32 nCode, IntPtr wParam, ref KBHookStruct lParam);

    #endregion

    public KeyboardManager(ServiceManager manager)
      : base(manager) {}

    public override bool IsEnabled {
      get { return base.IsEnabled; }
      set {
        if (base.IsEnabled != value) {
          base.IsEnabled = value;
          if (value) {
            //Subscribe to the global event, so that it can be used
            KeyDown += KeyboardManager_KeyDown;
            if (_callbackPtr == null) _callbackPtr = KeyboardHookHandler;
            if (_hookPtr == IntPtr.Zero) {
              //It should execute it from the process context, not from the thread context
              Application app = Application.Current ?? new Application();
              IntPtr hInstance = Marshal.GetHINSTANCE(app.GetType().Module);
              _hookPtr = SetWindowsHookEx(WH_KEYBOARD_LL, _callbackPtr, hInstance, 0);
            }
          }
          else {
            KeyDown -= KeyboardManager_KeyDown;
            if (_hookPtr != IntPtr.Zero) {
              UnhookWindowsHookEx(_hookPtr);
              _hookPtr = IntPtr.Zero;
            }
          }
        }
      }
    }

    public event EventHandler<RawKeyEventArgs> KeyDown {
      add { _keyDown += value; }
      remove { _keyDown -= value; }
    }

    private IntPtr KeyboardHookHandler(Int32 nCode, IntPtr wParam, ref KBHookStruct lParam) {
      bool handled = false;
      try {
        if (nCode == 0 &&
            (wParam.ToInt32() == (int) KeyEvent.WM_KEYDOWN ||
             wParam.ToInt32() == (int) KeyEvent.WM_SYSKEYDOWN)) {
          EventHandler<RawKeyEventArgs> listener;
          lock (this) {
            listener = _keyDown;
          }
          if (listener != null) {
            RawKeyEventArgs args = new RawKeyEventArgs(lParam.vkCode, Keyboard.Modifiers);
            listener(null, args);
            handled = args.Handled;
          }
        }

        // ненулевой результат не пропускает клавишу дальше, в активное окно
        if (handled) return new IntPtr(1);
        else return CallNextHookEx(_hookPtr, nCode, wParam, ref lParam);
      }
      catch { return IntPtr.Zero; }
    }

    private void KeyboardManager_KeyDown(object sender, RawKeyEventArgs e) {
      if (e.Key == Key.Left && e.Modifiers == ModifierKeys.Alt) {
        ServiceManager.IsVisible = !ServiceManager.IsVisible;
        e.Handled = true;
      }
    }
  }

  #endregion
}
