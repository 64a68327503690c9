/*
 * Chooses the entry point by pointer size. A 64-bit process calls user32's GetWindowLongPtr and
 * SetWindowLongPtr, and a 32-bit process calls GetWindowLong and SetWindowLong, widening their int
 * results to IntPtr.
 */
using System;
using System.Runtime.InteropServices;

namespace QuaroLin.Views.Win32
{
    /// <summary>
    /// Reads and writes a window's long values (the extended style) through user32, on 32-bit and 64-bit.
    /// </summary>
    public static class Win32NativeWindow
    {
        [Flags]
        public enum WS_EX : int
        {
            /// <summary>
            /// The extended-style flag that keeps a window off the taskbar and out of Alt+Tab.
            /// </summary>
            TOOLWINDOW = 0x00000080,
        }

        [DllImport("user32.dll", EntryPoint = "GetWindowLong", SetLastError = true)]
        private static extern int GetWindowLong32(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll", EntryPoint = "GetWindowLongPtr", SetLastError = true)]
        private static extern IntPtr GetWindowLongPtr64(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll", EntryPoint = "SetWindowLong", SetLastError = true)]
        private static extern int SetWindowLong32(IntPtr hWnd, int nIndex, int dwNewLong);

        [DllImport("user32.dll", EntryPoint = "SetWindowLongPtr", SetLastError = true)]
        private static extern IntPtr SetWindowLongPtr64(IntPtr hWnd, int nIndex, IntPtr dwNewLong);

        /// <summary>
        /// Returns the long value at nIndex as IntPtr in both process sizes.
        /// </summary>
        public static IntPtr GetWindowLontPtr(IntPtr hWnd, int nIndex)
        {
            return IntPtr.Size == 8 ? GetWindowLongPtr64(hWnd, nIndex) : new IntPtr(GetWindowLong32(hWnd, nIndex));
        }

        public static IntPtr SetWindowLongPtr(IntPtr hWnd, int nIndex, IntPtr value)
        {
            // On the 32-bit path IntPtr is 4 bytes, so ToInt32 keeps the whole value. The return
            // value is the previous long value.
            return IntPtr.Size == 8 ? SetWindowLongPtr64(hWnd, nIndex, value) : new IntPtr(SetWindowLong32(hWnd, nIndex, value.ToInt32()));
        }
    }
}
