/*
 * Contract for a logger that subscribes to loggable sources and records their text.
 */
using System;
using System.Collections;

namespace PrintClient_Java.Logging
{
    public interface ILogger
    {
        ArrayList LoggedItems { get; }
        void logRegister(ILoggable obj);
        void logUnRegister(ILoggable obj);
        void logText(String txt);
    }
}
