/*
 * Exception for a failed server connection whose message puts fixed advice and a Details heading
 * before the caller's text.
 */
using System;

namespace Belmebex.ErrorHandling
{
    public class ConnectionException : System.Exception
    {
        public ConnectionException(String details)
            : base("Could not connect to the e-SPECS Server. Check your connection settings." + Environment.NewLine + Environment.NewLine + "Details:" + Environment.NewLine + details)
        {
        }
    }
}
