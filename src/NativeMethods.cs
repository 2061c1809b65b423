/*
 * Declares the native license entry points. Each one takes strings as raw sbyte pointers, so
 * callers must allocate and free null-terminated ANSI buffers themselves, as
 * LicenseUtil.OkToDisplay does.
 */
using System.Runtime.InteropServices;
using System.Security;

internal unsafe class NativeMethods
{
    [SuppressUnmanagedCodeSecurity]
    [DllImport("*")]
    [return: MarshalAs(UnmanagedType.U1)]
    public static extern bool OkToDisplay(sbyte* p0);

    [SuppressUnmanagedCodeSecurity]
    [DllImport("*")]
    public static extern int VerifyProductKey(sbyte* p0, sbyte* p1, sbyte* p2, sbyte* p3);

    [SuppressUnmanagedCodeSecurity]
    [DllImport("*")]
    public static extern void GetErrorDetails(int* p0, int* p1, int* p2, sbyte** p3);

    [SuppressUnmanagedCodeSecurity]
    [DllImport("*")]
    public static extern int ValidateLicense(sbyte* p0, sbyte* p1, sbyte* p2, [MarshalAs(UnmanagedType.U1)] bool p3, sbyte* p4, bool* p5);
}
