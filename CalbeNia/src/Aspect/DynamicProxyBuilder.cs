/*
 * Emits a sealed class, in an AspectContext's module, that implements an interface by forwarding
 * property accessors to redirection targets. Context fields must exist before the accessors that
 * name them, since DefineAccessor looks them up in contextFields. Target instances and constants
 * cannot be written into IL, so each one goes into a private static field listed in staticValues.
 * FinalizeType fills those fields after baking the type, so it has to be called last.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;

namespace CalbeNia.Aspect.ProxyBuilder
{
    /// <summary>
    /// Builds a class that implements an interface: its constructor stores the context objects
    /// it is given, and each property accessor calls its redirection target.
    /// </summary>
    public class DynamicProxyBuilder
    {
        private TypeBuilder type;
        /// <summary>
        /// DefineAccessor looks names up here, so a context name that was not defined first throws
        /// KeyNotFoundException while the accessor is being built.
        /// </summary>
        private Dictionary<string, FieldBuilder> contextFields = new Dictionary<string, FieldBuilder>();
        private List<KeyValuePair<FieldBuilder, object>> staticValues = new List<KeyValuePair<FieldBuilder, object>>();

        public DynamicProxyBuilder(AspectContext context, Type interfaceType)
        {
            type = context.Module.DefineType(context.GetUniqueTypeName(interfaceType),
                TypeAttributes.Public | TypeAttributes.Class | TypeAttributes.Sealed, typeof(object), new[] { interfaceType });
        }

        /// <summary>
        /// Defines the constructor (one parameter) and the field that keeps its argument under the
        /// given name.
        /// </summary>
        public void DefineConstructorContext(string name, Type contextType)
        {
            var field = type.DefineField(name, contextType, FieldAttributes.Private | FieldAttributes.InitOnly);
            contextFields[name] = field;

            var constructor = type.DefineConstructor(MethodAttributes.Public, CallingConventions.Standard, new[] { contextType });
            constructor.DefineParameter(1, ParameterAttributes.None, name);
            var il = constructor.GetILGenerator();
            il.Emit(OpCodes.Ldarg_0);
            // The object base constructor runs before the field store, as valid constructor IL
            // requires.
            il.Emit(OpCodes.Call, typeof(object).GetConstructor(Type.EmptyTypes));
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Ldarg_1);
            il.Emit(OpCodes.Stfld, field);
            il.Emit(OpCodes.Ret);
        }

        /// <summary>
        /// Implements the property: the getter returns what its target returns; the setter passes
        /// the value as the target's last argument. A missing target throws NotSupportedException.
        /// </summary>
        public void DefineRedirectedProperty(PropertyInfo property, RedirectionTarget getter, RedirectionTarget setter)
        {
            // The name is qualified by the interface, e.g. Ns.IFoo.Bar, in the style of an
            // explicit interface implementation.
            var name = property.DeclaringType.FullName + "." + property.Name;
            var built = type.DefineProperty(name, PropertyAttributes.None, property.PropertyType, null);

            var getMethod = property.GetGetMethod();
            if (getMethod != null)
            {
                var method = DefineAccessor(getMethod, property.PropertyType, Type.EmptyTypes, getter, false);
                built.SetGetMethod(method);
            }

            var setMethod = property.GetSetMethod();
            if (setMethod != null)
            {
                var method = DefineAccessor(setMethod, typeof(void), new[] { property.PropertyType }, setter, true);
                built.SetSetMethod(method);
            }
        }

        private MethodBuilder DefineAccessor(MethodInfo implemented, Type returnType, Type[] parameters, RedirectionTarget target, bool setter)
        {
            // Private, Virtual, Final and NewSlot, together with DefineMethodOverride below, make
            // an explicit interface implementation that can be reached only through the interface.
            var method = type.DefineMethod(implemented.DeclaringType.FullName + "." + implemented.Name,
                MethodAttributes.Private | MethodAttributes.HideBySig | MethodAttributes.NewSlot | MethodAttributes.Virtual | MethodAttributes.Final | MethodAttributes.SpecialName,
                returnType, parameters);
            var il = method.GetILGenerator();

            // A missing target is not a build error; the accessor throws only when it is called.
            if (target == null)
            {
                il.Emit(OpCodes.Ldstr, implemented.Name + " is not redirected");
                il.Emit(OpCodes.Newobj, typeof(NotSupportedException).GetConstructor(new[] { typeof(string) }));
                il.Emit(OpCodes.Throw);
            }
            else
            {
                if (!target.Method.IsStatic)
                {
                    // For an instance target, its object is pushed first, from a static field
                    // typed as the method's declaring type, so that it acts as the receiver of the
                    // call.
                    EmitStaticValue(il, target.Target, target.Method.DeclaringType);
                }

                var targetParameters = target.Method.GetParameters();
                // Arguments follow target.Parameters order, and each is typed by the target
                // method's parameter at the same index. Context objects come from this proxy's
                // fields; anything else comes from a new static field.
                for (var i = 0; i < target.Parameters.Length; i++)
                {
                    var parameter = target.Parameters[i];
                    var parameterType = targetParameters[i].ParameterType;

                    if (parameter.IsContextObject)
                    {
                        il.Emit(OpCodes.Ldarg_0);
                        il.Emit(OpCodes.Ldfld, contextFields[parameter.ContextObjectName]);
                    }
                    else
                    {
                        EmitStaticValue(il, parameter.Value, parameterType);
                    }
                }

                if (setter)
                {
                    // Argument 0 is the proxy itself, so argument 1 is the assigned value. It is
                    // pushed after the configured arguments and becomes the target's last
                    // argument.
                    il.Emit(OpCodes.Ldarg_1);
                }

                il.Emit(target.Method.IsStatic || target.Method.DeclaringType.IsValueType ? OpCodes.Call : OpCodes.Callvirt, target.Method);

                if (returnType == typeof(void))
                {
                    if (target.Method.ReturnType != typeof(void))
                        il.Emit(OpCodes.Pop);
                }
                else if (target.Method.ReturnType != returnType)
                {
                    // A differing return type is converted. An int result for an object property
                    // is boxed, and Unbox_Any to object then acts as a cast. An object result for
                    // an int property skips the box, and Unbox_Any unboxes it.
                    if (target.Method.ReturnType.IsValueType)
                        il.Emit(OpCodes.Box, target.Method.ReturnType);
                    il.Emit(OpCodes.Unbox_Any, returnType);
                }
            }

            il.Emit(OpCodes.Ret);
            type.DefineMethodOverride(method, implemented);
            return method;
        }

        /// <summary>
        /// Loads a fixed object from a static field of the generated type; FinalizeType sets the
        /// field.
        /// </summary>
        private void EmitStaticValue(ILGenerator il, object value, Type fieldType)
        {
            // Field names run __value0, __value1 and so on, because the count grows with each
            // call, so names never clash within one builder.
            var field = type.DefineField("__value" + staticValues.Count, fieldType, FieldAttributes.Private | FieldAttributes.Static);
            staticValues.Add(new KeyValuePair<FieldBuilder, object>(field, value));
            il.Emit(OpCodes.Ldsfld, field);
        }

        public AspectType FinalizeType()
        {
            var created = type.CreateType();

            foreach (var value in staticValues)
            {
                // The value is set through reflection on the created type, which finds the field
                // by name; until this runs, each field holds null or its default.
                created.GetField(value.Key.Name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value.Value);
            }

            return new AspectType(created);
        }
    }
}
