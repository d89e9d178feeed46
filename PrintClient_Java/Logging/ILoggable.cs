/*
 * Lets a source hand text lines to a logger through an event.
 */
using System;

namespace PrintClient_Java.Logging
{
    public delegate void OutputHandler(String txt);

    public interface ILoggable
    {
        event OutputHandler outputText;
    }
}
