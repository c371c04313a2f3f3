/*
 * Declares a struct whose fields follow the native LSA object attributes record, in the same
 * order.
 */
using System;

namespace ProductInstallator.Helpers
{
    internal struct LSA_OBJECT_ATTRIBUTES
    {
        internal int Length;
        internal IntPtr RootDirectory;
        internal IntPtr ObjectName;
        internal int Attributes;
        internal IntPtr SecurityDescriptor;
        internal IntPtr SecurityQualityOfService;
    }
}
