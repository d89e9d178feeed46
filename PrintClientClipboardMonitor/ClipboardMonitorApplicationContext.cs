/*
 * Runs as a tray icon that watches the clipboard; when copied text starts with "PRINT[", it
 * rewrites that text into command-line arguments and passes them to PrintClientStarter to launch.
 * The icon's menu toggles a debug check mark that shows the command as a balloon tip. Exit unhooks
 * the clipboard handler, hides and disposes the icon, then ends the message loop.
 */
using System;
using System.Windows.Forms;
using WK.Libraries.SharpClipboardNS;


namespace PrintClientClipboardMonitor
{
	public class ClipboardMonitorApplicationContext: ApplicationContext
	{
		private SharpClipboard clipboard = new SharpClipboard();
		private NotifyIcon clipboardMonitorIcon;
		
		private PrintClientStarter starter;
		
		private MenuItem exitItem;
		private MenuItem debugItem;
		
		public ClipboardMonitorApplicationContext()
		{			
			clipboard.ClipboardChanged += ClipboardChanged;
			starter = new PrintClientStarter();
			
			exitItem = new MenuItem(Properties.Resources.Exit, Exit);
			debugItem = new MenuItem(Properties.Resources.Debug, ToggleDebug);
						
			clipboardMonitorIcon = new NotifyIcon(){
				Icon = Properties.Resources.printclient,
				Text = Properties.Resources.ProgramName,
				ContextMenu = new ContextMenu(new MenuItem[]{debugItem, exitItem}),
				Visible = true
			};
		}
		
		void ClipboardChanged(object sender, SharpClipboard.ClipboardChangedEventArgs e)
		{
			try{
				if (e.ContentType == SharpClipboard.ContentTypes.Text)
				{
					string txt = clipboard.ClipboardText;
					
					if(txt.StartsWith("PRINT["))
					{
						// Substring(5) keeps the opening bracket, so "PRINT[abc]" becomes "[abc]"
						// and then "-s abc -q "; every bracket in the text is replaced, not only
						// the first pair.
						string printedText = txt.Substring(5);
						printedText = printedText.Replace("[", "-s ");
						printedText = printedText.Replace("]", " -q ");
						
						DisplayBalloonTip(starter.getPrintClientProgram() + " " + printedText);
						
						starter.run(printedText);
					}
				}
			}
			catch(Exception ex)
			{
				// Any failure, including one thrown by starter.run, is shown in a dialog instead
				// of ending the tray application.
				MessageBox.Show(ex.ToString());
			}
		}
		
		void DisplayBalloonTip(String message)
		{
			// The menu item's check mark is the only debug state; ToggleDebug flips it.
			if(debugItem.Checked) {
				clipboardMonitorIcon.BalloonTipText = message;
				clipboardMonitorIcon.ShowBalloonTip(0);
			}
		}
		
		void dispose(NotifyIcon notifyIcon)
		{
			if (notifyIcon != null)
				notifyIcon.Dispose();
		}
		
		void Exit(object sender, EventArgs e)
		{
			clipboard.ClipboardChanged -= ClipboardChanged;
			
			clipboardMonitorIcon.Visible = false;
			
			dispose(clipboardMonitorIcon);

			Application.Exit();
		}

		void ToggleDebug(object sender, EventArgs e) {
			if(debugItem.Checked)
				debugItem.Checked = false;
			else
				debugItem.Checked = true;
		}
	}
}
