/*
 * Contract for a temporary file with a path and a rename method, disposable through IDisposable.
 */
using System;
namespace Belmebex.Utilities {
    public interface ITempFile : IDisposable {
        string FilePath     { get; }

        void Rename( string newName);
    }
}
