/*
 * Exception type that only carries a caller-supplied message; callers tell it apart by its type.
 */
using System;

namespace Belmebex.ErrorHandling
{
    public class UserCancelledException : System.Exception
    {
        public UserCancelledException(String message)
            : base(message)
        {
        }
    }
}
