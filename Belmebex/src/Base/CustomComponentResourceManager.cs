/*
 * Loads component resources under a base name given by the caller instead of the one derived from
 * the type.
 */
using System;
using System.ComponentModel;

namespace Belmebex.Base
{
    internal class CustomComponentResourceManager : ComponentResourceManager
    {
        public CustomComponentResourceManager(Type type, String resourceName)
            : base(type)
        {
            BaseNameField = resourceName;
        }
    }
}
