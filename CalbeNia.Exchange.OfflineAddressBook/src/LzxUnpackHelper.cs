/*
 * Decompresses an OAB payload by piping it through an external oabgendec.exe process and
 * collecting that process's standard output in memory. Unpack first looks for the executable
 * beside the running process. If it is not there, CreateTempUnpacker writes the embedded
 * executable and oabgen.dll into a temp folder through EnsureFileContent. The input is written to
 * the child's stdin while two background tasks drain its stdout and stderr. The output comes back
 * as a MemoryStream rewound to its start.
 */
using System;
using System.Threading.Tasks;
using System.IO;
using System.Linq;
using System.Diagnostics;


namespace CalbeNia.Exchange.OfflineAddressBook
{
    public static class LzxUnpackHelper
    {
        /// <summary>
        /// Both embedded files go into the same oabgen folder under the temp path, and only the
        /// executable's path is returned.
        /// </summary>
        private static string CreateTempUnpacker()
        {
            string directory = Path.Combine(Path.GetTempPath(), "oabgen");
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            string executable = Path.Combine(directory, "oabgendec.exe");
            EnsureFileContent(executable, calbeNia.Exchange.OfflineAddressBook.OfflineAddressBookResources.oabgendec);

            string dll = Path.Combine(directory, "oabgen.dll");
            EnsureFileContent(dll, calbeNia.Exchange.OfflineAddressBook.OfflineAddressBookResources.oabgen);

            return executable;
        }

        private static void EnsureFileContent(string path, byte[] content)
        {
            // The file is rewritten only when it is missing or its bytes differ, so repeated calls
            // leave a matching copy untouched.
            if (File.Exists(path) && File.ReadAllBytes(path).SequenceEqual(content))
                return;
            File.WriteAllBytes(path, content);
        }

        /// <summary>
        /// Unpacks an Exchange OAB using LZX / CAB file compression.
        /// </summary>
        /// <param name="input">The compressed data</param>
        /// <returns>Uncompressed output</returns>
        public static Stream Unpack(Action<string, string> debugMessage, Stream input)
        {
            // Next to the running process's main module file, not the current working directory.
            string path = Path.Combine(Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName), "oabgendec.exe");
            
            // If our path doesn't exist use the temp extracted one instead.
            if (!File.Exists(path))
            {
                path = CreateTempUnpacker();
            }

            var procStartInfo = new ProcessStartInfo(path);
            procStartInfo.UseShellExecute = false;
            procStartInfo.RedirectStandardInput = true;
            procStartInfo.RedirectStandardError = true;
            procStartInfo.RedirectStandardOutput = true;
            procStartInfo.CreateNoWindow = true;

            MemoryStream msout = new MemoryStream();
            using (Process proc = Process.Start(procStartInfo))
            {
                // Stdout and stderr are drained on their own tasks while this thread writes stdin.
                // Reading them only after writing could stall if the child filled a pipe buffer
                // and blocked.
                Task errorGrabber = Task.Factory.StartNew(() =>
                {
                    string line;
                    while ((line = proc.StandardError.ReadLine()) != null)
                    {
                        if (debugMessage != null)
                            debugMessage("LzxUnpackHelperUnpack", line);
                    }
                });

                Task outputGrabber = Task.Factory.StartNew(() => OfflineAddressBookReader.CopyStream(proc.StandardOutput.BaseStream, msout));

                OfflineAddressBookReader.CopyStream(input, proc.StandardInput.BaseStream);
                proc.StandardInput.BaseStream.Flush();
                // Closing stdin gives the child an end of input. The waits below finish once the
                // child closes its output and error streams.
                proc.StandardInput.Close();

                outputGrabber.Wait();
                errorGrabber.Wait();
            }

            // Rewound so the caller, usually the parser, reads from the first byte. The caller
            // owns the returned stream.
            msout.Position = 0;
            return msout;
        }
    }
}
