using System;
using log4net;
using WinApiHelper;

namespace WsClient
{
    /// <summary>
    /// Горячая клавиша - двойное нажатие Ctrl или Alt - через низкоуровневый хук клавиатуры.
    /// </summary>
    internal sealed class HotkeyHook : IDisposable
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(HotkeyHook));
        private static readonly uint[] CtrlKeys = { 0x11, 0xA2, 0xA3 };
        private static readonly uint[] AltKeys = { 0x12, 0xA4, 0xA5 };
        private const uint DOUBLE_PRESS_MS = 500;

        private readonly Action pressed;
        private readonly Win32Api.LowLevelKeyboardProc proc;
        private IntPtr hook;
        private uint[] keys = new uint[0];
        private uint? lastUpTime;

        public HotkeyHook(Action pressed)
        {
            this.pressed = pressed;
            proc = HookProc;
        }

        /// <summary>
        /// Ставит хук для клавиши; false, если поставить его нельзя.
        /// </summary>
        public bool Set(Hotkey hotkey)
        {
            Dispose();
            keys = hotkey == Hotkey.DoubleCtrl ? CtrlKeys : hotkey == Hotkey.DoubleAlt ? AltKeys : new uint[0];
            if (hotkey == Hotkey.None)
            {
                return true;
            }
            try
            {
                hook = Win32Api.SetWindowsHookEx(Win32Api.WH_KEYBOARD_LL, proc, Win32Api.GetModuleHandle(null), 0);
            }
            catch (Exception e)
            {
                logger.Warn("Cannot set the keyboard hook", e);
            }
            return hook != IntPtr.Zero;
        }

        private IntPtr HookProc(int nCode, IntPtr wParam, ref Win32Api.KbdLlHookStruct data)
        {
            if (nCode >= 0)
            {
                OnKey(wParam.ToInt32(), data.vkCode, data.time);
            }
            return Win32Api.CallNextHookEx(hook, nCode, wParam, ref data);
        }

        /// <summary>
        /// Два отпускания клавиши подряд, без других клавиш между ними, за DOUBLE_PRESS_MS.
        /// </summary>
        internal void OnKey(int message, uint vk, uint time)
        {
            bool isHotkey = Array.IndexOf(keys, vk) >= 0;
            if (message == Win32Api.WM_KEYDOWN || message == Win32Api.WM_SYSKEYDOWN)
            {
                if (!isHotkey)
                {
                    lastUpTime = null;
                }
            }
            else if (isHotkey)
            {
                if (lastUpTime.HasValue && time - lastUpTime.Value <= DOUBLE_PRESS_MS)
                {
                    lastUpTime = null;
                    pressed();
                }
                else
                {
                    lastUpTime = time;
                }
            }
        }

        public void Dispose()
        {
            if (hook != IntPtr.Zero)
            {
                Win32Api.UnhookWindowsHookEx(hook);
                hook = IntPtr.Zero;
            }
        }
    }
}
