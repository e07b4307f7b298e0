/*
 * Locates the SuperOffice Windows install folder from the COM registration of its application
 * ProgID, loads SODBIF32.dll from there and sets up its AssemblyResolveHelper. It then compiles
 * the embedded DictionaryHelper.cs source with Roslyn against framework assemblies,
 * Newtonsoft.Json and two SuperOffice DSL libraries. The compiled assembly is loaded from memory
 * and one DictionaryHelper instance is created. A delegate is returned that routes each Context to
 * one of that instance's methods by reflection. Instance wraps the whole build so it runs on first
 * access and its result is reused.
 */
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.Emit;
using Microsoft.CodeAnalysis.Text;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

namespace LorvoNo.Connector.Agents.SuperOffice.SDD
{
    public class SddComponentAccessor
    {
        /// <summary>
        /// Each property holds the argument array for the DictionaryHelper method of the same name.
        /// The delegate checks them in the order Apply, ParseTableMapping, ParseModelMapping, Drop
        /// and uses only the first non-null one. The array elements become the method's parameters
        /// through Invoke, so their count and types must match that method's signature.
        /// </summary>
        public class Context
        {
            public string[] Apply { get; set; }
            public string[] ParseTableMapping { get; set; }
            public string[] Drop { get; set; }
            public string[] ParseModelMapping { get; set; }
        }

        private const string ComponentResourceName = "DictionaryHelper.cs";
        private static readonly string ComponentResourceContent = typeof(SddComponentAccessor).GetResourceStreamAsUtf8(ComponentResourceName);
        
        /// <summary>
        /// Defers the registry lookup, compile and load until Value is first read. Later callers
        /// get the same delegate, which is null if compilation failed.
        /// </summary>
        public static readonly Lazy<Func<Context, object>> Instance = new Lazy<Func<Context, object>>(() =>
        {
            return BuildAndInstantiate();
        });

        /// <summary>
        /// Turns the ProgID into its registered CLSID, which names the registry key holding the
        /// LocalServer32 path.
        /// </summary>
        [DllImport("ole32.dll", EntryPoint = "CLSIDFromProgID", CallingConvention = CallingConvention.StdCall)]
        static extern int CLSIDFromProgID([MarshalAs(UnmanagedType.LPWStr)] string lpszProgID, out Guid pclsid);

        public static Func<Context, object> BuildAndInstantiate()
        {
            // Fallback folder, kept when the registry yields no path or the lookup throws.
            var superOfficeLibPath = @"C:\Program Files (x86)\SuperOffice\SuperOffice Windows";
            try
            {
                Guid clsid;
                var result = CLSIDFromProgID("SuperOffice.Application.1", out clsid);

                var localServerPath = string.Empty;
                // The 32-bit registry view is tried first. The LocalServer32 default value is the
                // server executable path, possibly quoted, so quotes are trimmed before its
                // directory is taken.
                using (var localServer32 = Registry.ClassesRoot.OpenSubKey($@"Wow6432Node\CLSID\{clsid.ToString("B")}\LocalServer32"))
                {
                    if (localServer32 != null)
                        localServerPath = Path.GetDirectoryName((localServer32.GetValue(null) ?? string.Empty).ToString().Trim('\"'));
                }

                // Falls back to the native CLSID key when the Wow6432Node key is absent or gives
                // no path.
                if (string.IsNullOrWhiteSpace(localServerPath))
                {
                    using (var localServer32 = Registry.ClassesRoot.OpenSubKey($@"CLSID\{clsid.ToString("B")}\LocalServer32"))
                    {
                        if (localServer32 != null)
                            localServerPath = Path.GetDirectoryName((localServer32.GetValue(null) ?? string.Empty).ToString().Trim('\"'));
                    }
                }

                Trace.TraceInformation("SuperOfficePath = {0}", localServerPath);

                if (!string.IsNullOrWhiteSpace(localServerPath))
                    superOfficeLibPath = localServerPath;

                var odbifDll = @"SODBIF32.dll";
                // A load failure here falls into the catch below, which only traces it;
                // compilation still goes ahead using whatever superOfficeLibPath holds.
                var assembly = Assembly.LoadFile(Path.Combine(superOfficeLibPath, odbifDll));
                var odbifDllType = assembly.GetType(@"AssemblyResolveHelper");
                if (odbifDllType != null)
                {
                    var hFullPath = odbifDllType.GetField("hFullPath").GetValue(null);
                    Trace.TraceInformation("SODBIF32.AssemblyResolveHelper.hFullPath = {0}", hFullPath);
                    // Init gets the install folder only while hFullPath is null, so a helper
                    // already set up in this process is left as it is.
                    if (hFullPath == null)
                    {
                        odbifDllType.InvokeMember("Init", BindingFlags.Static | BindingFlags.Public | BindingFlags.InvokeMethod, null, null, new string[] { superOfficeLibPath });
                        Trace.TraceInformation("SODBIF32.AssemblyResolveHelper initialized");
                    }
                    // Failed load names are only traced for diagnosis; a field of another type
                    // makes the cast throw into the catch.
                    var hFailedLoads = (Dictionary<string, object>)odbifDllType.GetField("hFailedLoads").GetValue(null);
                    if (hFailedLoads != null)
                        foreach (var hFailedLoad in hFailedLoads.Keys)
                        {
                            Trace.TraceInformation("SODBIF32.AssemblyResolveHelper.hFailedLoad = {0}", hFailedLoad);
                        }
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError("Cannot load path: {0}", ex.ToString());
            }
            
            // Parses the embedded helper source, read as UTF-8, into the single syntax tree being
            // compiled.
            var tree = CSharpSyntaxTree.ParseText(
                SourceText.From(typeof(SddComponentAccessor).GetResourceStream(ComponentResourceName),
                encoding: UTF8Encoding.UTF8)
            );

            // A random name gives each in-memory build its own assembly identity.
            var assemblyName = Path.GetRandomFileName();
            // Each reference is the file of an assembly the helper source uses; the two DSL
            // libraries come from the resolved install folder, and CreateFromFile throws if they
            // are missing.
            var references = new MetadataReference[]
            {
                MetadataReference.CreateFromFile(typeof(object).Assembly.Location),
                MetadataReference.CreateFromFile(typeof(Newtonsoft.Json.ConstructorHandling).Assembly.Location),
                MetadataReference.CreateFromFile(typeof(System.Collections.Generic.LinkedList<>).Assembly.Location),
                MetadataReference.CreateFromFile(typeof(Enumerable).Assembly.Location),
                MetadataReference.CreateFromFile(typeof(System.Data.DBConcurrencyException).Assembly.Location),
                MetadataReference.CreateFromFile(typeof(Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo).Assembly.Location),
                MetadataReference.CreateFromFile(Path.Combine(superOfficeLibPath, @"SuperOffice.CD.DSL.dll")),
                MetadataReference.CreateFromFile(Path.Combine(superOfficeLibPath, @"SuperOffice.CD.DSL.Implementation.dll")),
            };
            var compilation = CSharpCompilation.Create(
                assemblyName,
                syntaxTrees: new[] { tree },
                references: references,
                options: new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary));

            using (var assemblyStream = new MemoryStream())
            using (var symbolsStream = new MemoryStream())
            {
                var emitResult = compilation.Emit(
                    assemblyStream,
                    symbolsStream
                    );

                // Only errors and warnings treated as errors are traced. Null is then returned,
                // and Instance keeps that null.
                if (!emitResult.Success)
                {
                    IEnumerable<Diagnostic> failures = emitResult.Diagnostics.Where(diagnostic => diagnostic.IsWarningAsError || diagnostic.Severity == DiagnosticSeverity.Error);
                    foreach (var errMsg in failures)
                    {
                        Trace.TraceInformation("{0}: {1}", errMsg.Id, errMsg.GetMessage());
                    }
                    return null;
                }

                assemblyStream.Seek(0, SeekOrigin.Begin);
                symbolsStream.Seek(0, SeekOrigin.Begin);
                var assembly = Assembly.Load(assemblyStream.ToArray(), symbolsStream.ToArray());
                // This name must match the namespace and class in the embedded source; otherwise
                // GetType returns null and CreateInstance throws.
                var dictionaryHelperType = assembly.GetType("LorvoNo.Connector.Agents.SuperOffice.SDD.DictionaryHelper");
                var dictionaryHelperInstance = Activator.CreateInstance(dictionaryHelperType);

                // The closure reuses one helper instance for every call, so any state
                // DictionaryHelper keeps carries over between calls.
                return (context) =>
                {
                    // Results of Apply and Drop are discarded and null is returned, while the
                    // parse methods' results are passed back. A Context with every property null
                    // throws.
                    if (context.Apply != null)
                    {
                        dictionaryHelperType.GetMethod("Apply").Invoke(dictionaryHelperInstance, context.Apply);
                        return null;
                    }
                    else if (context.ParseTableMapping != null)
                        return dictionaryHelperType.GetMethod("ParseTableMapping").Invoke(dictionaryHelperInstance, context.ParseTableMapping);
                    else if (context.ParseModelMapping != null)
                        return dictionaryHelperType.GetMethod("ParseModelMapping").Invoke(dictionaryHelperInstance, context.ParseModelMapping);
                    else if (context.Drop != null)
                    {
                        dictionaryHelperType.GetMethod("Drop").Invoke(dictionaryHelperInstance, context.Drop);
                        return null;
                    }
                    else
                        throw new ApplicationException("Unknown modus");
                };
            }
        }
    }
}
