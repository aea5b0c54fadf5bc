using System;
using System.Diagnostics;

namespace Utilities.Diagnostic
{
    /// <summary>
    /// Logs an exception to the trace listeners when constructed.
    /// </summary>
    public class ErrorLogger
    {
        public ErrorLogger(Exception ex)
        {
            Trace.TraceError(ex == null ? "(no exception)" : ex.ToString());
        }
    }
}
