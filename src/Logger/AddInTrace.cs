using System;
using System.Diagnostics;

namespace Telbeno.Lmo.Logger
{
    /// <summary>
    /// The add-in's log, written to System.Diagnostics.Trace; errors and exceptions are traced as
    /// errors.
    /// </summary>
    public static class AddInTrace
    {
        public static void WriteLine(string message)
        {
            Trace.WriteLine(message);
        }

        public static void WriteError(string message)
        {
            Trace.TraceError(message);
        }

        public static void WriteException(Exception ex)
        {
            Trace.TraceError(ex.ToString());
        }
    }
}
