/*
 * Locates the directory holding the running assembly, checks that a Java runtime of at least major
 * version 11 sits in its Java subfolder and that printclient.jar is there, then runs the jar and
 * relays its output. The constructor does all the checks and throws on the first one that fails.
 * run starts java -jar with the caller's arguments, streams each stdout and stderr line through
 * the outputText event, and blocks until the process ends. A handler has to be attached to
 * outputText before run is called, because the event is raised directly.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using System.Text.RegularExpressions;
using PrintClient_Java.Logging;

namespace PrintClient_Java
{
    class PrintClientProgram : ILoggable
    {
        JRE runTime;
        string printClientHome;
        Process printClientProcess;
        string javaHome;
        /// <summary>
        /// Minimum Java major version, passed to JRE.isOK as text.
        /// </summary>
        string javaVersion = "11";

        public event OutputHandler outputText;

        public PrintClientProgram()
        {
            // CodeBase is a file URI, so its local path gives the plain directory path.
            printClientHome = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath);

            // Set in this process's environment, so the Java child started in run inherits it.
            Environment.SetEnvironmentVariable("PRINT_HOME", printClientHome);

            if (!Directory.Exists(printClientHome))
            {
                throw new DirectoryNotFoundException("Can't extract PrintClient Home");
            }

            runTime = new JRE(printClientHome + "\\Java");

            try
            {
                if (!runTime.isOK(javaVersion))
                    throw new JREException("Installed JRE version is lesser than " + javaVersion + ".");
            } catch (Exception e)
            {
                throw e;
            }

            // isOK above has already probed the runtime, so JavaExe is read here only after the
            // version check passed.
            if (!File.Exists(runTime.JavaExe))
            {
                throw new FileNotFoundException("No JRE available.");
            }

            if (!File.Exists(printClientHome + "\\printclient.jar"))
            {
                throw new FileNotFoundException("Missing file: printclient.jar");
            }
        }

        public void run(string[] arguments)
        {
            outputText("Starting PrintClient.");
            printClientProcess = new Process();
            printClientProcess.StartInfo.FileName = runTime.JavaExe;
            printClientProcess.StartInfo.Arguments = "-jar printclient.jar";
            // For example, abc passes unchanged, a b becomes "a b", C:\dir\ becomes "C:\dir\\",
            // and an empty argument becomes "".
            foreach (String argument in arguments)
            {
                // An argument with spaces, quotes or backslashes (which Mono's parser would take as
                // escapes) is quoted by the Windows command-line rules (backslashes before a quote
                // or the end doubled, quotes escaped), so it reaches Java whole.
                printClientProcess.StartInfo.Arguments += " " + (argument != "" && argument.IndexOfAny(new[] { ' ', '\t', '"', '\\' }) < 0 ? argument
                    : "\"" + Regex.Replace(Regex.Replace(argument, @"(\\*)""", @"$1$1\"""), @"(\\+)$", @"$1$1") + "\"");
            }
            // The jar is named by a relative path, so the working directory has to be the program
            // directory.
            printClientProcess.StartInfo.WorkingDirectory = printClientHome;
            printClientProcess.StartInfo.CreateNoWindow = true;
            printClientProcess.StartInfo.UseShellExecute = false;
            printClientProcess.StartInfo.RedirectStandardOutput = true;
            printClientProcess.StartInfo.RedirectStandardError = true;
            printClientProcess.EnableRaisingEvents = true;
            printClientProcess.OutputDataReceived += new DataReceivedEventHandler(writeText);
            printClientProcess.ErrorDataReceived += new DataReceivedEventHandler(writeText);
            printClientProcess.Start();

            // Asynchronous reading of both streams starts after Start and before WaitForExit, so
            // neither pipe fills up and stalls the child.
            printClientProcess.BeginOutputReadLine();
            printClientProcess.BeginErrorReadLine();
            printClientProcess.WaitForExit();

            // On failure the full command line is sent to the output so the call can be
            // reproduced.
            if (printClientProcess.ExitCode != 0)
            {
                outputText(printClientProcess.StartInfo.FileName + " " + printClientProcess.StartInfo.Arguments);
            }
        }

        /// <summary>
        /// Runs on a worker thread for each line; at the end of a stream Data is null and is passed
        /// on unchanged.
        /// </summary>
        private void writeText(object sender, DataReceivedEventArgs e)
        {
            outputText(e.Data);
        }
    }
}
