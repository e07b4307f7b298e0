/*
 * Compiles C# source embedded in this assembly into an in-memory library with Roslyn and creates
 * an instance of its Helper type. The source text is read when the class is first used. Instance
 * defers compilation to its first Value read and caches the outcome, which is null if the build
 * failed.
 */
using LorvoNo.Synchronizer.Object.Server.Common.Common;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.Emit;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;

namespace LorvoNo.Synchronizer.Object.Server.Common.SuperOffice
{
    public class SuperOfficeComponentAccessor
    {
        private const string ComponentResourceName = "SuperOfficeSevenHelper.cs";

        /// <summary>
        /// A missing resource makes the StreamReader throw, failing the type initializer.
        /// </summary>
        private static readonly string ComponentResourceContent = typeof(SuperOfficeComponentAccessor).GetResourceStreamAsUtf8(ComponentResourceName);

        public static readonly Lazy<object> Instance = new Lazy<object>(() =>
        {
            return BuildAndInstantiate();
        });

        public static object BuildAndInstantiate()
        {
            var tree = CSharpSyntaxTree.ParseText(ComponentResourceContent);
            // A random name keeps each compiled assembly distinct if this runs more than once.
            var assemblyName = Path.GetRandomFileName();
            // The embedded source can use only these assemblies: the core library, LINQ, dynamic
            // support and the C# runtime binder.
            var references = new MetadataReference[]
            {
                MetadataReference.CreateFromFile(typeof(object).Assembly.Location),
                MetadataReference.CreateFromFile(typeof(Enumerable).Assembly.Location),
                MetadataReference.CreateFromFile(typeof(System.Dynamic.DynamicObject).Assembly.Location),
                MetadataReference.CreateFromFile(typeof(Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo).Assembly.Location),
            };
            var compilation = CSharpCompilation.Create(assemblyName, new[] { tree }, references
                                                       , new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary));
            using (var ms = new System.IO.MemoryStream())
            {
                EmitResult result = compilation.Emit(ms);

                if (!result.Success)
                {
                    foreach (Diagnostic diagnostic in
                        result.Diagnostics.Where(diagnostic =>
                            diagnostic.IsWarningAsError ||
                            diagnostic.Severity == DiagnosticSeverity.Error))
                    {
                        // Errors go only to trace output; the caller sees just null.
                        Trace.TraceInformation("{0}: {1}", diagnostic.Id, diagnostic.GetMessage());
                    }

                    return null;
                }
                else
                {
                    ms.Seek(0, System.IO.SeekOrigin.Begin);
                    // If the fixed type name is absent, GetType returns null and CreateInstance
                    // throws.
                    return Activator.CreateInstance(Assembly.Load(ms.ToArray()).GetType("LorvoNo.Synchronizer.SuperOfficeSevenHelper.Helper"));
                }
            }
        }
    }
}
