using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;

namespace SMathStudio
{
	public class Utility
	{
		/// <summary>
		/// Window's flag - SHFullScreen [Start] //
		/// </summary>
		[DllImport("coredll.dll", SetLastError = true)]
		internal static extern IntPtr GetForegroundWindow();

		[DllImport("coredll.dll", SetLastError = true)]
		internal static extern bool GetWindowRect(IntPtr hWnd, out RECT rect);

		// The native record holds edges, not a size.
		[StructLayout(LayoutKind.Sequential)]
		internal struct RECT { public int Left, Top, Right, Bottom; }

		[DllImport("aygshell.dll", SetLastError = true)]
		internal static extern bool SHFullScreen(IntPtr hwndRequester, int dwState);

		private const int SHFS_HIDETASKBAR = 0x0002;
		private const int SHFS_SHOWTASKBAR = 0x0001;

		[DllImport("coredll.dll", SetLastError = true)]
		internal static extern bool SetWindowPos(IntPtr hwnd,
			IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, int uFlags);
		private const int SWP_NOZORDER = 0x0004;

		/// <summary>
		/// Window's flag - SHFullScreen [End] //
		/// </summary>
		public static int HHTASKBARHEIGHT = 26; // smartphone's taskbar height

		private const int SHFS_HIDESIPBUTTON = 0x0008;
		private const int SHFS_SHOWSIPBUTTON = 0x0004;
		private const int SHFS_HIDESTARTICON = 0x0020;
		private const int SHFS_SHOWSTARTICON = 0x0010;

		public static void SetFullScreen(bool isFullScreen)
		{
			RECT rcRect;
			// All helpers act on whichever window is in the foreground, not necessarily this app's
			// form.
			IntPtr tHwnd = GetForegroundWindow();

			GetWindowRect(tHwnd, out rcRect);
			int nWidth = rcRect.Right - rcRect.Left;
			int nHeight = Screen.PrimaryScreen.Bounds.Height;

			if (isFullScreen)
			{
				SHFullScreen(tHwnd, SHFS_HIDETASKBAR | SHFS_HIDESIPBUTTON);
				// Moves the window to the top-left corner and gives it the screen's height, so it
				// covers the freed taskbar area.
				SetWindowPos(tHwnd, IntPtr.Zero, 0, 0, nWidth, nHeight, SWP_NOZORDER);
			}
			else
			{
				SHFullScreen(tHwnd, SHFS_SHOWTASKBAR | SHFS_SHOWSIPBUTTON);
				// Starts the window below the taskbar and fits it to the rest of the screen, e.g. on
				// a 320-high screen it is 294 high starting at y = 26.
				SetWindowPos(tHwnd, IntPtr.Zero,
					0, HHTASKBARHEIGHT, nWidth, nHeight - HHTASKBARHEIGHT, SWP_NOZORDER);
			}
		}

		public static void SetStartIconVisible(bool IsVisible)
		{
			IntPtr tHwnd = GetForegroundWindow();
			if (IsVisible)
			{
				SHFullScreen(tHwnd, SHFS_SHOWSTARTICON);
			}
			else
			{
				SHFullScreen(tHwnd, SHFS_HIDESTARTICON);
			}
		}

		public static void SetSIPIconVisible(bool IsVisible)
		{
			IntPtr tHwnd = GetForegroundWindow();
			if (IsVisible)
			{
				SHFullScreen(tHwnd, SHFS_SHOWSIPBUTTON);
			}
			else
			{
				SHFullScreen(tHwnd, SHFS_HIDESIPBUTTON);
			}
		}

		public static void ScreenManager(
			bool IsStartIconShow, bool IsSIPIconShow, bool IsFullScreen)
		{
			SetFullScreen(IsFullScreen);
			SetStartIconVisible(IsStartIconShow);
			// In full screen the SIP button was already hidden above, so the SIP setting is
			// applied only in windowed mode.
			if (!IsFullScreen)
				SetSIPIconVisible(IsSIPIconShow);
		}

		const int SW_MINIMIZE = 6;

		[DllImport("CoreDll")]
		public static extern bool ShowWindow(IntPtr hwnd, int nCmdShow);

		public static void Minimize()
		{
			IntPtr tHwnd = GetForegroundWindow();
			ShowWindow(tHwnd, SW_MINIMIZE);
		}

		internal static Icon GetIcon(string name)
		{
			System.Reflection.Assembly executingAssembly =
				System.Reflection.Assembly.GetExecutingAssembly();
			// Resource name is "<assembly name>.img.<name>.ico"; a missing resource yields a null
			// stream for the Icon constructor.
			System.IO.Stream iconStream = executingAssembly.GetManifestResourceStream(
				executingAssembly.GetName().Name + ".img." + name + ".ico");
			return  new Icon(iconStream);
		}
	}
}
