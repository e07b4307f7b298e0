// Stand-in for oabgendec.exe, the Offline Address Book decompressor that 032's LzxUnpackHelper runs: reads a
// compressed OAB file (LZX blocks, or blocks stored uncompressed) from standard input and writes the unpacked file to
// standard output, errors to standard error. The work is done by libmspack's OAB decompressor (libmspack.so.0).
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace OabGenDec
{
    internal static class Program
    {
        // struct msoab_decompressor { int (*decompress)(self, const char *input, const char *output); ... }
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int DecompressDelegate(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] string input, [MarshalAs(UnmanagedType.LPStr)] string output);

        [DllImport("libmspack.so.0", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr mspack_create_oab_decompressor(IntPtr system);

        [DllImport("libmspack.so.0", CallingConvention = CallingConvention.Cdecl)]
        private static extern void mspack_destroy_oab_decompressor(IntPtr self);

        private static int Main(string[] args)
        {
            string input = Path.GetTempFileName(), output = Path.GetTempFileName();
            try
            {
                using (var stdin = Console.OpenStandardInput())
                using (var file = File.Create(input))
                    stdin.CopyTo(file);

                IntPtr decompressor = mspack_create_oab_decompressor(IntPtr.Zero);
                if (decompressor == IntPtr.Zero)
                {
                    Console.Error.WriteLine("oabgendec: unable to create the OAB decompressor");
                    return 2;
                }
                try
                {
                    var decompress = (DecompressDelegate)Marshal.GetDelegateForFunctionPointer(Marshal.ReadIntPtr(decompressor), typeof(DecompressDelegate));
                    int error = decompress(decompressor, input, output);
                    if (error != 0)
                    {
                        Console.Error.WriteLine("oabgendec: decompression failed, libmspack error " + error);
                        return 1;
                    }
                }
                finally
                {
                    mspack_destroy_oab_decompressor(decompressor);
                }

                using (var file = File.OpenRead(output))
                using (var stdout = Console.OpenStandardOutput())
                    file.CopyTo(stdout);
                return 0;
            }
            finally
            {
                File.Delete(input);
                File.Delete(output);
            }
        }
    }
}
