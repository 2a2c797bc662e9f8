/*
 * Finds a top-level X window whose title matches exactly and runs an action on it while the
 * display connection is still open. Exists passes an empty action, so it only reports whether a
 * match was found. Close passes an action that builds a client message and sends it to the matched
 * window. Use opens a fresh display connection on each call, walks the root window's direct
 * children, and closes the connection in a finally block whether or not a window matched.
 */
using System;
using System.Runtime.InteropServices;

namespace IPManager.Tests
{
    /// <summary>Finds another program's top-level window by title on the X display and closes it as a window manager would.</summary>
    internal static class X11Window
    {
        public static bool Exists(string title)
        {
            // The empty action makes the result depend only on whether a child of the root carries
            // the title.
            return Use(title, (display, window) => { });
        }

        /// <summary>Sends WM_DELETE_WINDOW, what the close box of a window manager sends.</summary>
        public static bool Close(string title)
        {
            // Returns false and sends nothing when no window matches.
            return Use(title, (display, window) =>
            {
                // The message names WM_PROTOCOLS as its type and WM_DELETE_WINDOW as its first
                // data word, so the window's owner can close itself as it would from a close box.
                ClientMessage message = new ClientMessage
                {
                    type = 33,
                    display = display,
                    window = window,
                    message_type = XInternAtom(display, "WM_PROTOCOLS", false),
                    format = 32,
                    l0 = XInternAtom(display, "WM_DELETE_WINDOW", false),
                };
                // With no event mask and no propagation, Xlib delivers the event to the client
                // that created the window.
                XSendEvent(display, window, false, IntPtr.Zero, ref message);
                // The flush pushes the queued event out before Use closes the display.
                XFlush(display);
            });
        }

        /// <summary>
        /// Looks at the root's direct children only, in the order XQueryTree gives them, and acts
        /// on the first one whose name equals the title.
        /// </summary>
        private static bool Use(string title, Action<IntPtr, IntPtr> action)
        {
            IntPtr display = XOpenDisplay(IntPtr.Zero);
            try
            {
                IntPtr root, parent, children;
                int count;
                XQueryTree(display, XDefaultRootWindow(display), out root, out parent, out children, out count);
                for (int i = 0; i < count; i++)
                {
                    // children is a native array of count window ids, so the i-th one sits at byte
                    // offset i times the pointer size.
                    IntPtr window = Marshal.ReadIntPtr(children, i * IntPtr.Size);
                    IntPtr name;
                    // Windows without a name are skipped; XFetchName returns zero when it finds
                    // none.
                    if (XFetchName(display, window, out name) != 0 && name != IntPtr.Zero)
                    {
                        string text = Marshal.PtrToStringAnsi(name);
                        // The text is already copied into a managed string, so the native name can
                        // be freed before the comparison.
                        XFree(name);
                        if (text == title)
                        {
                            action(display, window);
                            // On a match the array is freed here because the return skips the
                            // cleanup below.
                            XFree(children);
                            return true;
                        }
                    }
                }
                // children can come back null, for example when the root has no children, so it is
                // freed only when set.
                if (children != IntPtr.Zero)
                {
                    XFree(children);
                }
                return false;
            }
            finally
            {
                XCloseDisplay(display);
            }
        }

        /// <summary>
        /// The layout follows Xlib's client message event field by field. Size fixes the struct at
        /// 192 bytes, so the bytes after l0 are sent as zeros.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 192)]
        private struct ClientMessage
        {
            public int type;
            public IntPtr serial;
            public int send_event;
            public IntPtr display;
            public IntPtr window;
            public IntPtr message_type;
            public int format;
            public IntPtr l0;
        }

        [DllImport("libX11.so.6")]
        private static extern IntPtr XOpenDisplay(IntPtr name);
        [DllImport("libX11.so.6")]
        private static extern int XCloseDisplay(IntPtr display);
        [DllImport("libX11.so.6")]
        private static extern IntPtr XDefaultRootWindow(IntPtr display);
        [DllImport("libX11.so.6")]
        private static extern int XQueryTree(IntPtr display, IntPtr window, out IntPtr root, out IntPtr parent, out IntPtr children, out int count);
        [DllImport("libX11.so.6")]
        private static extern int XFetchName(IntPtr display, IntPtr window, out IntPtr name);
        [DllImport("libX11.so.6")]
        private static extern int XFree(IntPtr data);
        [DllImport("libX11.so.6")]
        private static extern IntPtr XInternAtom(IntPtr display, string name, bool onlyIfExists);
        [DllImport("libX11.so.6")]
        private static extern int XSendEvent(IntPtr display, IntPtr window, bool propagate, IntPtr mask, ref ClientMessage message);
        [DllImport("libX11.so.6")]
        private static extern int XFlush(IntPtr display);
    }
}
