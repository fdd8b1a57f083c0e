/*
 * Exception for a missing project, carrying only a caller-supplied message.
 */
using System;

namespace Belmebex.ErrorHandling
{
    public class ProjectNotFoundException : System.Exception
    {
        public ProjectNotFoundException(string message)
            : base(message)
        {
        }
    }
}
