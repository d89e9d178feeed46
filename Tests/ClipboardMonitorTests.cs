/*
 * Puts two texts on the clipboard while pumping Windows Forms messages, then reads the new
 * Application event log entries. It checks that only the PRINT text started the launcher, and that
 * each bracketed item reached it as an -s item -q pair.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;
using PrintClientClipboardMonitor;

namespace Tests
{
    [TestFixture]
    public class ClipboardMonitorTests
    {
        /// <summary>
        /// Runs the message loop so Windows Forms timers can tick on this STA thread, and returns
        /// once done() is true or the time is up.
        /// </summary>
        static void Pump(int milliseconds, Func<bool> done)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < milliseconds && !done())
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
        }

        [Test, Apartment(ApartmentState.STA), Timeout(90000)]
        public void PrintTextOnTheClipboardStartsTheLauncher()
        {
            int before = LauncherTests.Entries(0).Count;
            new ClipboardMonitorApplicationContext();

            Clipboard.SetText("no print job");
            // Gives the monitor time to see the plain text before it is replaced.
            Pump(1500, () => false);
            Clipboard.SetText("PRINT[a][b]");
            Pump(60000, () => LauncherTests.Entries(before).Contains("PrintClient terminated."));

            List<string> entries = LauncherTests.Entries(before);
            CollectionAssert.Contains(entries, "PrintClient stand-in got: [-s, a, -q, -s, b, -q]");
            Assert.AreEqual(1, entries.Count(e => e == "Starting PrintClient."), "only PRINT[ text starts the launcher");
        }
    }
}
