using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace PrintClientClipboardMonitor
{
	class PrintClientStarter
	{
		string printClientProgram;
		
		public void run(String parameter)
		{
			// An empty string passes this check and starts the program with no arguments.
			if(parameter == null)
				throw new ArgumentNullException(parameter, "Parameters for PrintClient must not be empty.");
			
			string printClient = getPrintClientProgram();
			
			if(printClient == null)
				throw new ArgumentNullException(printClient, "Couldn't read PrintClient command out of Registry.");
			
			
			Process printProcess = new Process();
			printProcess.StartInfo = new ProcessStartInfo(printClient, parameter);
			
			printProcess.Start();
			// Dispose only releases the handle. The started program keeps running and is not
			// waited for.
			printProcess.Dispose();

		}
		
		public String getPrintClientProgram()
		{			
			if(printClientProgram == null)
			{	//to make it possible to execute it from a different machine than where PrintClient.jar resides, we have to use the local path
				printClientProgram = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath);
				printClientProgram = Path.Combine(printClientProgram, "PrintClient Java.exe");
			}
			return printClientProgram;
		}
	}
}
