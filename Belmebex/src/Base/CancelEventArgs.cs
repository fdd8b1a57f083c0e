/*
 * Adds a typed payload to the standard cancelable event arguments. Either constructor sets it, and
 * it is read-only afterwards.
 */
using System.ComponentModel;

namespace Belmebex.Base
{
    public class CancelEventArgs<T> : CancelEventArgs
    {
        public CancelEventArgs(T data)
        {
            Data = data;
        }

        public CancelEventArgs(T data, bool cancel)
            : base(cancel)
        {
            Data = data;
        }

        public T Data { get; private set; }
    }
}
