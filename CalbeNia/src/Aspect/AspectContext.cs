using System;
using System.Reflection;
using System.Reflection.Emit;

namespace CalbeNia.Aspect
{
    /// <summary>
    /// The dynamic assembly and module that the types built by one context live in. Save writes
    /// that assembly to a file beside the current directory.
    /// </summary>
    public class AspectContext
    {
        private static int contextCount;

        private AssemblyBuilder assembly;
        private ModuleBuilder module;
        private string fileName;
        private int typeCount;

        public AspectContext()
        {
            var name = new AssemblyName("CalbeNia.Aspect.Dynamic" + System.Threading.Interlocked.Increment(ref contextCount));
            fileName = name.Name + ".dll";
            assembly = AppDomain.CurrentDomain.DefineDynamicAssembly(name, AssemblyBuilderAccess.RunAndSave);
            module = assembly.DefineDynamicModule(name.Name, fileName);
        }

        public ModuleBuilder Module
        {
            get { return module; }
        }

        /// <summary>
        /// A type name not used before in this context.
        /// </summary>
        public string GetUniqueTypeName(Type baseType)
        {
            return "CalbeNia.Aspect.Generated." + baseType.Name + "Proxy" + (++typeCount);
        }

        public void Save()
        {
            assembly.Save(fileName);
        }
    }

    /// <summary>
    /// A type built by a DynamicProxyBuilder.
    /// </summary>
    public class AspectType
    {
        private Type type;

        public Type Type
        {
            get { return type; }
        }

        public AspectType(Type type)
        {
            this.type = type;
        }

        /// <summary>
        /// Creates an instance through the constructor that takes the given arguments.
        /// </summary>
        public object CreateInstance(params object[] args)
        {
            return Activator.CreateInstance(type, args);
        }
    }

    /// <summary>
    /// What a generated accessor calls: a method, on a target object unless it is static, with
    /// the given arguments.
    /// </summary>
    public class RedirectionTarget
    {
        public object Target { get; private set; }
        public MethodInfo Method { get; private set; }
        public RedirectionParameter[] Parameters { get; private set; }

        public RedirectionTarget(object target, MethodInfo method, params RedirectionParameter[] parameters)
        {
            Target = target;
            Method = method;
            Parameters = parameters;
        }
    }

    /// <summary>
    /// One argument of a redirected call: an object that the generated constructor stored under
    /// a name, or a fixed value.
    /// </summary>
    public class RedirectionParameter
    {
        public string ContextObjectName { get; private set; }
        public object Value { get; private set; }

        public bool IsContextObject
        {
            get { return ContextObjectName != null; }
        }

        public static RedirectionParameter InjectContextObject(string name)
        {
            return new RedirectionParameter { ContextObjectName = name };
        }

        public static RedirectionParameter InjectValue(object value)
        {
            return new RedirectionParameter { Value = value };
        }
    }
}
