/*
 * Writes text to the Windows event log by extending EventLog. Registering a source subscribes
 * logText to its outputText event, so each line the source raises becomes one event entry.
 * loggedObjects remembers the registered sources, so a source is subscribed at most once and only
 * registered sources are unsubscribed.
 */
using System;
using System.Collections;
using System.Diagnostics;

namespace PrintClient_Java.Logging
{
    class Logger : EventLog, ILogger
    {
        public ArrayList LoggedItems { get { return this.loggedObjects; } } 

        ArrayList loggedObjects = new ArrayList();

        public Logger() : base() { }

        public Logger(String logName) : base(logName) { }

        public Logger(String logName, String machineName) : base(logName, machineName) { }

        public Logger(String logName, String machineName, String source) : base(logName, machineName, source) { }

        public void logRegister(ILoggable obj)
        {
            if (this.loggedObjects.Contains(obj)) return;
            obj.outputText += this.logText;
            this.loggedObjects.Add(obj);
        }

        public void logUnRegister(ILoggable obj)
        {
            if (!this.loggedObjects.Contains(obj)) return;
            obj.outputText -= this.logText;
            this.loggedObjects.Remove(obj);
        }

        public void logText(String txt)
        {
            // Source must be set before this call, or WriteEntry cannot write the entry.
            this.WriteEntry(txt);
        }
    }
}
