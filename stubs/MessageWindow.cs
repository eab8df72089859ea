// Stand-in for the Compact Framework's Microsoft.WindowsCE.Forms (MessageWindow, Message).
// Hwnd is a function pointer that the native stand-in CRfidApi calls like SendMessage;
// each call is handed to WndProc as a Message.
using System;
using System.Runtime.InteropServices;

namespace Microsoft.WindowsCE.Forms
{
    public struct Message
    {
        public IntPtr HWnd;
        public int Msg;
        public IntPtr WParam;
        public IntPtr LParam;
        public IntPtr Result;
    }

    public class MessageWindow
    {
        private delegate IntPtr SendMessageProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        private SendMessageProc sendMessage;
        private IntPtr hwnd;

        public MessageWindow()
        {
            sendMessage = new SendMessageProc(Receive);
            hwnd = Marshal.GetFunctionPointerForDelegate(sendMessage);
        }

        public IntPtr Hwnd
        {
            get { return hwnd; }
        }

        private IntPtr Receive(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
        {
            Message m = new Message();
            m.HWnd = hWnd;
            m.Msg = msg;
            m.WParam = wParam;
            m.LParam = lParam;
            WndProc(ref m);
            return m.Result;
        }

        protected virtual void WndProc(ref Message m)
        {
        }
    }
}
