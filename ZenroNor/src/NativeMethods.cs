/*
 * Declares kernel32 entry points, plus the structure, constants and flags they take, so managed
 * code can read the processor and memory layout, move or replace files, and look up exported
 * functions in a DLL loaded at run time.
 */
using System;
using System.Runtime.InteropServices;

namespace ZenroNor
{
    class NativeMethods
    {
        /// <summary>
        /// Sequential layout keeps the field order of the native SYSTEM_INFO so GetSystemInfo can
        /// fill it through the ref parameter; the IntPtr fields take pointer width, so the struct
        /// size differs between 32-bit and 64-bit processes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct SYSTEM_INFO
        {
            public short wProcessorArchitecture;
            public short wReserved;
            public int dwPageSize;
            public IntPtr lpMinimumApplicationAddress;
            public IntPtr lpMaximumApplicationAddress;
            public IntPtr dwActiveProcessorMask;
            public int dwNumberOfProcessors;
            public int dwProcessorType;
            public int dwAllocationGranularity;
            public short wProcessorLevel;
            public short wProcessorRevision;
        }

        /// <summary>
        /// Compared against wProcessorArchitecture after GetSystemInfo returns.
        /// </summary>
        internal const int PROCESSOR_ARCHITECTURE_INTEL = 0;
        internal const int PROCESSOR_ARCHITECTURE_IA64 = 6;
        internal const int PROCESSOR_ARCHITECTURE_AMD64 = 9;

        [DllImport("kernel32.dll", SetLastError = false, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Winapi)]
        internal static extern void GetSystemInfo(ref SYSTEM_INFO lpSystemInfo);

        /// <summary>
        /// Bit values that may be OR-ed together, e.g. REPLACE_EXISTING | WRITE_THROUGH gives 0x9.
        /// </summary>
        internal enum MoveFileFlags
        {
            MOVEFILE_REPLACE_EXISTING = 0x00000001,
            MOVEFILE_COPY_ALLOWED = 0x00000002,
            MOVEFILE_DELAY_UNTIL_REBOOT = 0x00000004,
            MOVEFILE_WRITE_THROUGH = 0x00000008
        }

        [DllImport("kernel32.dll", SetLastError = false, CharSet = CharSet.Unicode)]
        internal static extern bool MoveFileEx(string lpExistingFileName, string lpNewFileName, MoveFileFlags dwFlags);

        /// <summary>
        /// Returns IntPtr.Zero on failure, and SetLastError = true lets Marshal.GetLastWin32Error
        /// report why; a non-zero handle is what GetProcAddress takes and FreeLibrary releases.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        internal static extern IntPtr LoadLibrary(string dllToLoad);

        /// <summary>
        /// Export names are looked up as ANSI strings, because kernel32 has no Unicode form of
        /// GetProcAddress.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = false, CharSet = CharSet.Ansi)]
        internal static extern IntPtr GetProcAddress(IntPtr hModule, string procedureName);

        [DllImport("kernel32.dll")]
        internal static extern bool FreeLibrary(IntPtr hModule);
    }
}
