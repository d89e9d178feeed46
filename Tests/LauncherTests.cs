/*
 * Runs the launcher executable and its classes, then checks what reaches the Application event
 * log. Each log test counts the existing entries first and reads only the new ones. The tests
 * cover the logged output lines, an event source that cannot be created, a Java runtime older than
 * 11, a missing jar, a nonzero exit and a logger registered twice.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using NUnit.Framework;
using PrintClient_Java;
using PrintClient_Java.Logging;

namespace Tests
{
    /// <summary>
    /// The launcher's job and the rules it rests on. The event log is Mono's file-backed one
    /// (MONO_EVENTLOG_TYPE=local:...), which .ci/run sets up.
    /// </summary>
    [TestFixture]
    public class LauncherTests
    {
        /// <summary>
        /// Folder of the built assembly, where the launcher exe and printclient.jar are looked up.
        /// </summary>
        static readonly string Home = Path.GetDirectoryName(typeof(PrintClientProgram).Assembly.Location);

        /// <summary>Messages written to the Application log after its first <paramref name="skip"/> entries.</summary>
        public static List<string> Entries(int skip)
        {
            // With no Application log yet, no entries have been written, so an empty list lets
            // callers count from zero.
            if (!EventLog.Exists("Application"))
                return new List<string>();
            using (EventLog log = new EventLog("Application"))
                return log.Entries.Cast<EventLogEntry>().Skip(skip).Select(e => e.Message.Trim()).ToList();
        }

        [Test]
        public void LauncherRunsTheJarAndLogsEachLine()
        {
            int before = Entries(0).Count;
            // The quoted "my doc2" must reach the jar as one argument, as the expected line shows.
            Process launcher = Process.Start(Path.Combine(Home, "PrintClient Java.exe"), "-s doc1 -q -s \"my doc2\" -q");
            Assert.IsTrue(launcher.WaitForExit(60000), "launcher did not end");

            // Blank messages are dropped so only the three meaningful lines are compared, in
            // order.
            List<string> entries = Entries(before).Where(e => e != "").ToList();
            CollectionAssert.AreEqual(new[] { "Starting PrintClient.", "PrintClient stand-in got: [-s, doc1, -q, -s, my doc2, -q]", "PrintClient terminated." }, entries);
        }

        [Test]
        public void EventSourceThatCantBeCreatedIsShownNotCrashed()
        {
            // As on a first run without the rights to create the event source: the log's folder
            // can't be made, as a file stands in its way.
            ProcessStartInfo start = new ProcessStartInfo(Path.Combine(Home, "PrintClient Java.exe"), "-s doc1 -q") { UseShellExecute = false };
            // GetTempFileName creates a file, so a log folder under that path cannot be created.
            start.EnvironmentVariables["MONO_EVENTLOG_TYPE"] = "local:" + Path.Combine(Path.GetTempFileName(), "eventlog");
            Process launcher = Process.Start(start);
            try
            {
                // A launcher still running after ten seconds is taken as waiting on its message
                // box, and it is killed afterwards.
                Assert.IsFalse(launcher.WaitForExit(10000), "launcher crashed instead of showing its message box");
            }
            finally
            {
                launcher.Kill();
            }
        }

        [Test]
        public void RuntimeOlderThan11IsRefused()
        {
            string javaHome = Path.Combine(Path.GetTempPath(), "java8-" + Guid.NewGuid());
            string java = Path.Combine(javaHome, "bin", "java.exe");
            Directory.CreateDirectory(Path.GetDirectoryName(java));
            // Writes a shell script named java.exe that prints a 1.8 version line to standard
            // error, and chmod makes it runnable.
            File.WriteAllText(java, "#!/bin/sh\necho 'java version \"1.8.0_292\"' >&2\n");
            Process.Start("chmod", "+x \"" + java + "\"").WaitForExit();

            Assert.IsFalse(new JRE(javaHome).isOK("11"));
        }

        [Test]
        public void MissingJarIsRefused()
        {
            string jar = Path.Combine(Home, "printclient.jar");
            // The jar is moved aside, and finally puts it back so that later tests still find it.
            File.Move(jar, jar + ".away");
            try
            {
                FileNotFoundException e = Assert.Throws<FileNotFoundException>(() => new PrintClientProgram());
                Assert.AreEqual("Missing file: printclient.jar", e.Message);
            }
            finally
            {
                File.Move(jar + ".away", jar);
            }
        }

        [Test]
        public void NonzeroExitLogsTheCommandLine()
        {
            PrintClientProgram program = new PrintClientProgram();
            List<string> lines = new List<string>();
            program.outputText += lines.Add;

            // With no arguments the run is expected to end with a nonzero exit, and its last
            // output line should be the command line.
            program.run(new string[0]);

            StringAssert.EndsWith("java.exe -jar printclient.jar", lines.Last());
        }

        [Test]
        public void LoggerIgnoresASecondRegistration()
        {
            PrintClientProgram program = new PrintClientProgram();
            Logger logger = new Logger() { Source = "Selvilia Programs" };
            // Registering the same program twice must still give one log entry per output line.
            logger.logRegister(program);
            logger.logRegister(program);
            int before = Entries(0).Count;

            program.run(new[] { "twice" });

            Assert.AreEqual(1, Entries(before).Count(e => e == "PrintClient stand-in got: [twice]"));
        }
    }
}
