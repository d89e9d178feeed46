using System;
using System.Windows.Forms;
using System.Diagnostics;
using PrintClient_Java.Logging;

namespace PrintClient_Java
{
    static class Program
    {
        /// <summary>
        /// Der Haupteinstiegspunkt für die Anwendung.
        /// </summary>
        [STAThread]
        static void Main(System.String[] args)
        {
            // Events go to the Application log under the "Selvilia Programs" source.
            EventSourceCreationData PrintClientSourceData = new EventSourceCreationData(
                "Selvilia Programs", "Application"
            );
            PrintClientProgram program;
            Logger EventLogger = new Logger();

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            try
            {
                // Creating an event source needs administrative rights; a first run without them
                // throws here, and with no source set the error is only shown.
                if (!EventLog.SourceExists(PrintClientSourceData.Source, "."))
                {
                    EventLog.CreateEventSource(PrintClientSourceData);
                }
                EventLogger.Source = PrintClientSourceData.Source;

                program = new PrintClientProgram();
                EventLogger.logRegister(program);
                program.run(args);
            } catch (Exception e)
            {
                if (EventLogger.Source != "")
                    EventLogger.WriteEntry(e.Message);
                MessageBox.Show(e.Message, "PrintClient Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            EventLogger.WriteEntry("PrintClient terminated.");
            EventLogger.logUnRegister(program);

        }
    }
}
