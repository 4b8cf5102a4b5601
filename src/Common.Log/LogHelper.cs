/*
 * Formats a MsgInfo as one line (local time to milliseconds, level, caption, content) and writes
 * it only through Trace, so only registered trace listeners see it.
 */
using System;
using System.Diagnostics;

namespace Common.Log
{
    public static class LogHelper
    {
        public static void WriteLog(MsgInfo msg)
        {
            Trace.WriteLine(string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2} {3}", DateTime.Now, msg.ErrLevel, msg.Caption, msg.Content));
        }
    }
}
