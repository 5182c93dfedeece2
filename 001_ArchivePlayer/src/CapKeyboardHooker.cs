/*
 * Installs a system-wide low-level keyboard hook through user32 and raises OnKeyHooked when Escape
 * is seen, letting subscribers swallow the key. The hook handle and callback delegate are static,
 * so the first instance constructed sets up the hook and later instances reuse it. Because the
 * callback is bound to that first instance, only its subscribers are notified. Keys other than
 * Escape, and an Escape left unhandled, pass to the next hook.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ArchivePlayer
{
    class CapKeyboardHooker
    {
        #region Private Attributes
        /// <summary>
        /// 13 is the Windows identifier for a low-level keyboard hook (WH_KEYBOARD_LL).
        /// </summary>
        private const int LowLevelKeyboardHook = 13;

        /// <summary>
        /// Kept in a static field so the delegate stays reachable while native code holds its
        /// pointer; a collected delegate would leave the hook calling freed memory.
        /// </summary>
        private static HookHandlerDelegate m_CallbackPtr = null;
        private static IntPtr m_HookPtr = IntPtr.Zero;

        #endregion

        private delegate IntPtr HookHandlerDelegate(int nCode, IntPtr wParam, ref KBHookStruct lParam);

        #region Win32 Structures
        /// <summary>
        /// Field order and sizes follow the native KBDLLHOOKSTRUCT that the hook receives.
        /// </summary>
        private struct KBHookStruct
        {
            public int vkCode;
            public int scanCode;
            public int flags;
            public int time;
            public int dwExtraInfo;
        };
        #endregion

        #region Win32 DLL

        #region SetWindowsHookEx
        [DllImport("user32.dll", SetLastError = true)]
        static extern IntPtr SetWindowsHookEx(int idHook, HookHandlerDelegate callbackPtr, IntPtr hInstance, uint dwThreadId);
        #endregion
        #region UnhookWindowsHookEx
        [DllImport("user32.dll", SetLastError = true)]
        static extern bool UnhookWindowsHookEx(IntPtr hhk);
        #endregion
        #region CallNextHookEx
        [DllImport("user32.dll", SetLastError = true)]
        static extern IntPtr CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, ref KBHookStruct lParam);
        #endregion

        #endregion

        public delegate void KeyHookedEventHandler(int nKeyCode, int nFlags, ref bool bHandled);

        private KeyHookedEventHandler m_KeyHookedHandler;
        public event KeyHookedEventHandler OnKeyHooked
        {
            add { lock (this) { m_KeyHookedHandler += value; } }
            remove { lock (this) { m_KeyHookedHandler -= value; } }
        }

        /// <summary>
        /// An nCode of 0 means the hook holds a key message to process; other codes go straight to
        /// CallNextHookEx. Both key-down and key-up messages reach subscribers, since wParam is not
        /// checked. Returning a non-zero value stops Escape from reaching other hooks and the
        /// target window.
        /// </summary>
        IntPtr KeyboardHookHandler(int nCode, IntPtr wParam, ref KBHookStruct lParam)
        {
            bool bHandled = false;
            if (nCode == 0)
            {
                if (lParam.vkCode == (int)Keys.Escape)
                {
                    if (m_KeyHookedHandler != null)
                        m_KeyHookedHandler(lParam.vkCode, lParam.flags, ref bHandled);
                    if (bHandled)
                        return new IntPtr(1);
                }
            }
            return CallNextHookEx(m_HookPtr, nCode, wParam, ref lParam);
        }

        public CapKeyboardHooker()
        {
            if (m_CallbackPtr == null)
                m_CallbackPtr = new HookHandlerDelegate(KeyboardHookHandler);

            if (m_HookPtr == IntPtr.Zero)
            {
                // The module of the WPF application's type supplies the instance handle, and
                // thread ID 0 hooks input for all threads on the desktop.
                IntPtr hM = Marshal.GetHINSTANCE(System.Windows.Application.Current.GetType().Module);
                m_HookPtr = SetWindowsHookEx(LowLevelKeyboardHook, m_CallbackPtr, hM, 0);
            }
        }
    }
}
