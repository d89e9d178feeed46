using System;
using System.Threading;
using System.Windows.Forms;

namespace PrintClientClipboardMonitor
{
	internal static class Program
	{
		/// <summary>
		/// Der Haupteinstiegspunkt für die Anwendung.
		/// </summary>
		[STAThread]
		private static void Main()
		{
			//extra mutex prevents opening of a second clipboardmonitor
			bool mutexCreated;
			Mutex mutex = new Mutex(true, "clipboardmonitor.printclient.selvilia.de", out mutexCreated);
			
			if (mutexCreated)
			{
				Application.EnableVisualStyles();
				Application.SetCompatibleTextRenderingDefault(false);
				
				Application.Run(new ClipboardMonitorApplicationContext());
				GC.KeepAlive(mutex);
			}
			
			
		}
	}
}
