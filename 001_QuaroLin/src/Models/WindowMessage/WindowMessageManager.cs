/*
 * Sends a ProcessOperation to a window found by its exact title, using the Win32 FindWindow and
 * PostMessage calls.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace QuaroLin.Models.WindowMessage
{
    public class WindowMessageManager
    {
        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);


        [DllImport("user32.dll", SetLastError = false, CharSet = CharSet.Unicode)]
        private static extern int PostMessage(IntPtr hwnd, uint msg, IntPtr wParam, IntPtr lParam);

        private const string MainWindowTitle = "weldera_MainWindow_";

        public static uint ProcessMessageNumber { get; } = 0x0500;

        public void PostMessage(ProcessOperation ope )
        {

            var hWnd = FindWindow(null, MainWindowTitle);

            if (hWnd != IntPtr.Zero)
            {
                // The operation's numeric value goes in wParam, with lParam zero. PostMessage
                // queues the message and returns without waiting, and nothing is sent when no
                // window has that title.
                PostMessage(hWnd, ProcessMessageNumber, (IntPtr)(int)ope, IntPtr.Zero);
            }

         
        }

    }
}
