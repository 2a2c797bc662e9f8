using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList;

namespace FileManager
{
    /// <summary>
    /// The file operator of one description-file type (EIP or ECAT). MainForm hands it its
    /// controls through the Get* delegates and calls the wizard steps on it.
    /// </summary>
    public abstract class Base
    {
        public Func<ProgressBarControl> GetInstallingProgressBar { get; set; }
        public Func<ProgressBarControl> GetInstallPredecessingProgressBar { get; set; }
        public Func<ProgressBarControl> GetUninstallingProgressBar { get; set; }
        public Func<TreeList> GetInstallReviewTree { get; set; }
        public Func<TreeList> GetUninstallReviewTree { get; set; }
        public Func<TreeList> GetImgChangeTree { get; set; }
        public Func<RepositoryItem> GetPictureColumnEdit { get; set; }
        public Func<RepositoryItem> GetPictureBtnColumnEdit { get; set; }
        public Func<RepositoryItem> GetDisablePictureBtnColumnEdit { get; set; }
        public Func<RepositoryItem> GetUninstallCheckColumnEdit { get; set; }
        public Func<RepositoryItem> GetLoadImgColumnEdit { get; set; }
        public Func<IntPtr> GetHandle { get; set; }

        public abstract string[] GetActionOption();
        public abstract void OnWizardComplete();
        public abstract void OnFormClosing();
        public abstract void backgroundWorker_DoWork(object sender, DoWorkEventArgs e);

        /// <summary>
        /// Posts message msg to every top-level window whose title contains title, so a running
        /// builder reloads its files. The windows are looked up on the X display that Mono's
        /// Windows Forms draws on, and the message goes as the ClientMessage that Mono turns back
        /// into a window message for the window's client area.
        /// </summary>
        protected void FindWindowsWithText(string title, uint msg)
        {
            // A null name uses the DISPLAY environment variable. With no X display nothing is sent
            // and no error is reported.
            IntPtr display = XOpenDisplay(null);
            if (display == IntPtr.Zero)
            {
                return;
            }
            // onlyIfExists false creates the atom if no client has made it yet.
            PostToWindows(display, XDefaultRootWindow(display), title, XInternAtom(display, "_SWF_PostMessageAtom", false), msg);
            // Sends the queued events before the display is closed.
            XFlush(display);
            XCloseDisplay(display);
        }

        private static void PostToWindows(IntPtr display, IntPtr window, string title, IntPtr postAtom, uint msg)
        {
            // Every window in the tree below the root is checked, not only the top level.
            foreach (IntPtr child in GetChildren(display, window))
            {
                IntPtr name;
                if (XFetchName(display, child, out name) != 0 && name != IntPtr.Zero)
                {
                    string text = Marshal.PtrToStringAnsi(name);
                    // The title is copied before the Xlib-owned string is freed.
                    XFree(name);
                    // The first child is taken as the client area. A matching window with no
                    // children gets no message.
                    IntPtr[] client = GetChildren(display, child);
                    if (text.Contains(title) && client.Length > 0)
                    {
                        // ptr1 names the target client window and ptr2 carries the message number.
                        // Format 32 makes the data fields longs.
                        var message = new XClientMessageEvent { type = 33, display = display, window = child, message_type = postAtom, format = 32, ptr1 = client[0], ptr2 = (IntPtr)msg };
                        // An empty event mask sends the event to the client that created the
                        // window.
                        XSendEvent(display, child, false, IntPtr.Zero, ref message);
                    }
                }
                PostToWindows(display, child, title, postAtom, msg);
            }
        }

        private static IntPtr[] GetChildren(IntPtr display, IntPtr window)
        {
            IntPtr root, parent, children;
            int count;
            // A failed query or an empty child list gives an empty array, which stops the
            // recursion.
            if (XQueryTree(display, window, out root, out parent, out children, out count) == 0 || children == IntPtr.Zero)
            {
                return new IntPtr[0];
            }
            var list = new IntPtr[count];
            Marshal.Copy(children, list, 0, count);
            // The child list is allocated by Xlib and is freed once copied.
            XFree(children);
            return list;
        }

        /// <summary>
        /// The layout must match Xlib's XClientMessageEvent: IntPtr stands for C long, bool
        /// marshals as the 4-byte Bool, and ptr1 to ptr5 overlay the five-long data union.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct XClientMessageEvent
        {
            public int type;
            public IntPtr serial;
            public bool send_event;
            public IntPtr display;
            public IntPtr window;
            public IntPtr message_type;
            public int format;
            public IntPtr ptr1, ptr2, ptr3, ptr4, ptr5;
        }

        [DllImport("libX11")]
        private static extern IntPtr XOpenDisplay(string displayName);
        [DllImport("libX11")]
        private static extern int XCloseDisplay(IntPtr display);
        [DllImport("libX11")]
        private static extern IntPtr XDefaultRootWindow(IntPtr display);
        [DllImport("libX11")]
        private static extern IntPtr XInternAtom(IntPtr display, string atomName, bool onlyIfExists);
        [DllImport("libX11")]
        private static extern int XQueryTree(IntPtr display, IntPtr window, out IntPtr root, out IntPtr parent, out IntPtr children, out int count);
        [DllImport("libX11")]
        private static extern int XFetchName(IntPtr display, IntPtr window, out IntPtr name);
        [DllImport("libX11")]
        private static extern int XFree(IntPtr data);
        [DllImport("libX11")]
        private static extern int XSendEvent(IntPtr display, IntPtr window, bool propagate, IntPtr eventMask, ref XClientMessageEvent sendEvent);
        [DllImport("libX11")]
        private static extern int XFlush(IntPtr display);
    }
}
