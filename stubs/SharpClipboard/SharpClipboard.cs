// Stand-in for the SharpClipboard package (WK.Libraries.SharpClipboardNS): no registry here serves
// it, and it needs Windows' user32. It holds only what the clipboard monitor calls: a Windows Forms
// timer polls the clipboard's text and raises ClipboardChanged when that text changes.
using System;
using System.Windows.Forms;

namespace WK.Libraries.SharpClipboardNS
{
	public class SharpClipboard
	{
		public enum ContentTypes { Text }

		public class ClipboardChangedEventArgs : EventArgs
		{
			public ContentTypes ContentType { get; private set; }

			public ClipboardChangedEventArgs(ContentTypes contentType)
			{
				ContentType = contentType;
			}
		}

		public event EventHandler<ClipboardChangedEventArgs> ClipboardChanged;

		public string ClipboardText { get; private set; }

		private Timer timer = new Timer() { Interval = 500 };

		public SharpClipboard()
		{
			ClipboardText = Clipboard.GetText();
			timer.Tick += Poll;
			timer.Start();
		}

		void Poll(object sender, EventArgs e)
		{
			string text = Clipboard.GetText();
			if (text == ClipboardText)
				return;
			ClipboardText = text;
			if (text != "" && ClipboardChanged != null)
				ClipboardChanged(this, new ClipboardChangedEventArgs(ContentTypes.Text));
		}
	}
}
