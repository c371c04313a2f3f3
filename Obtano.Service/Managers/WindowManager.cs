using System;
using System.Diagnostics;
using System.Text;
using log4net;
using WinApiHelper;

namespace Obtano.Service.Managers {
  class WindowManager : ManagerBase, IDisposable {
    private static readonly ILog Log = LogManager.GetLogger(typeof (WindowManager));
    private const int MaxWindowTitle = 128;
    private bool m_isInsideChangeForegroundWindowHandler;
    private IntPtr m_prevForegroundWindow = IntPtr.Zero;
    private IntPtr m_hHook;
    private Win32Api.WinEventDelegate m_hhookDelegate;
    private Action m_windowChanged;

    public WindowManager(ServiceManager _manager)
      : base(_manager) {
    }

    public override bool IsEnabled {
      get { return base.IsEnabled; }
      set {
        if (base.IsEnabled != value) {
          base.IsEnabled = value;
          if (value) {
            m_hhookDelegate = ChangeForegroundWindowHookHandler;
            m_hHook = Win32Api.SetWinEventHook(1, 255, IntPtr.Zero, m_hhookDelegate, 0, 0, Win32Api.WINEVENT_OUTOFCONTEXT);

            var wnd = Find();
            if (wnd != ServiceManager.WindowHandle) {
              ServiceManager.ActiveWindowHandle = wnd;
              m_prevForegroundWindow = wnd;
              if (ServiceManager.IsAttachingToWindow)
                ServiceManager.Hide();
            }
          }
          else {
            Win32Api.UnhookWinEvent(m_hHook);
          }
        }
      }
    }

    public event Action WindowChanged {
      add { m_windowChanged += value; }
      remove { m_windowChanged -= value; }
    }

    public void Dispose() {
      Win32Api.UnhookWinEvent(m_hHook);
    }

    public bool IsIgnore(IntPtr _handle) {
      if (IsSystemWindow(_handle) || ServiceManager.IsHandleInIgnoreList(_handle))
        return true;
      if (ServiceManager.IsInnerWindow(_handle))
        return true;
      return false;
    }

    private IntPtr Find() {
      IntPtr hwnd = Win32Api.GetForegroundWindow();
      return hwnd;
    }

    private void ChangeForegroundWindowHookHandler(IntPtr _hWinEventHook, uint _eventType, IntPtr _hwnd, int _idObject, int _idChild, uint _dwEventThread,
                                                   uint _dwmsEventTime) {
      switch (_eventType) {
        case Win32Api.EVENT_SYSTEM_FOREGROUND:
        case Win32Api.EVENT_SYSTEM_MINIMIZESTART:
        case Win32Api.EVENT_SYSTEM_MINIMIZEEND:
          ChangeForegroundWindowHandler(_hwnd);
          break;
        default:
          break;
      }
    }

    private void ChangeForegroundWindowHandler(IntPtr _hwnd) {
      if (m_isInsideChangeForegroundWindowHandler) {
        Log.Warn("ChangeForegroundWindowHandler reentrance");
        return;
      }
      try {
        m_isInsideChangeForegroundWindowHandler = true;
        
        StringBuilder sbName = new StringBuilder(MaxWindowTitle);
        Win32Api.GetWindowText(_hwnd, sbName, MaxWindowTitle);

        if (_hwnd.Equals(ServiceManager.Instance.WindowHandle)) {
          Log.Debug("Windows is 'Obtano'");
          return;
        }
        if (IsIgnore(_hwnd)) {
          Log.Debug("Ignorable window");
          return;
        }

        if (m_prevForegroundWindow != IntPtr.Zero && _hwnd.ToInt64().Equals(m_prevForegroundWindow.ToInt64())) {
          Log.DebugFormat("Windows is null or prev '{0}'", m_prevForegroundWindow);
          return;
        }
        Log.DebugFormat("Window changed from '{0}' to '{1}': '{2}'", m_prevForegroundWindow.ToInt64(), _hwnd, sbName);
        if (m_windowChanged != null)
          m_windowChanged();
        m_prevForegroundWindow = _hwnd;
        // Окно, в котором работает пользователь: в него возвращается фокус (FocusActiveWindow)
        ServiceManager.ActiveWindowHandle = _hwnd;
      }
      catch (Exception exc) {
        Log.Debug("ChangeForegroundWindowHandler", exc);
      }
      finally {
        m_isInsideChangeForegroundWindowHandler = false;
      }
    }

    private bool IsSystemWindow(IntPtr _hwnd) {
      #region System (Desktop) window

      IntPtr wnd = Win32Api.GetDesktopWindow();
      if (_hwnd == wnd)
        return true;

      #endregion
      #region Down-left window

      wnd = Win32Api.FindWindow("Shell_TrayWnd", null);
      if (_hwnd == wnd)
        return true;

      wnd = Win32Api.FindWindowEx(wnd, IntPtr.Zero, "ReBarWindow32", null);
      if (_hwnd == wnd)
        return true;

      wnd = Win32Api.FindWindowEx(wnd, IntPtr.Zero, "ToolbarWindow32", null);
      if (_hwnd == wnd)
        return true;

      wnd = Win32Api.FindWindowEx(wnd, IntPtr.Zero, "MSTaskSwWClass", null);
      if (_hwnd == wnd)
        return true;

      #endregion
      #region Down-right window

      wnd = Win32Api.FindWindowEx(wnd, IntPtr.Zero, "TrayNotifyWnd", null);
      if (_hwnd == wnd)
        return true;

      wnd = Win32Api.FindWindowEx(wnd, IntPtr.Zero, "SysPager", null);
      if (_hwnd == wnd)
        return true;

      wnd = Win32Api.FindWindowEx(wnd, IntPtr.Zero, "Button", null);
      if (_hwnd == wnd)
        return true;

      wnd = Win32Api.FindWindow("Shell_TrayWnd", null);
      if (_hwnd == wnd)
        return true;

      wnd = Win32Api.FindWindowEx(wnd, IntPtr.Zero, "TrayNotifyWnd", null);
      if (_hwnd == wnd)
        return true;

      wnd = Win32Api.FindWindowEx(wnd, IntPtr.Zero, "SysPager", null);
      if (_hwnd == wnd)
        return true;

      wnd = Win32Api.FindWindowEx(wnd, IntPtr.Zero, "ToolbarWindow32", null);
      if (_hwnd == wnd)
        return true;

      wnd = Win32Api.FindWindow("Shell_TrayWnd", null);
      if (_hwnd == wnd)
        return true;

      wnd = Win32Api.FindWindowEx(wnd, IntPtr.Zero, "TrayNotifyWnd", null);
      if (_hwnd == wnd)
        return true;

      wnd = Win32Api.FindWindowEx(wnd, IntPtr.Zero, "Button", null);
      if (_hwnd == wnd)
        return true;

      #endregion
      #region Down-right NotifyIconOverflowWindow

      wnd = Win32Api.FindWindow("NotifyIconOverflowWindow", null);
      if (_hwnd == wnd)
        return true;

      wnd = Win32Api.FindWindowEx(wnd, IntPtr.Zero, "SysLink", null);
      if (_hwnd == wnd)
        return true;

      wnd = Win32Api.FindWindow("NotifyIconOverflowWindow", null);
      if (_hwnd == wnd)
        return true;

      wnd = Win32Api.FindWindowEx(wnd, IntPtr.Zero, "ToolbarWindow32", null);
      if (_hwnd == wnd)
        return true;

      wnd = Win32Api.FindWindow("NotifyIconOverflowWindow", null);
      if (_hwnd == wnd)
        return true;

      #endregion

      return false;
    }
  }
}
