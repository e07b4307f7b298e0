using System;
using System.Dynamic;
using System.Reflection;

namespace LorvoNo.Licensing.Client.SuperOffice
{
    /// <summary>
    /// Lets a type loaded at run time (the NetServer classes) be used through dynamic: reading a
    /// member reads its public static property or field, calling a member calls its public static
    /// method.
    /// </summary>
    public class StaticDynamicWrapper : DynamicObject
    {
        const BindingFlags flags = BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy;
        readonly Type type;

        public StaticDynamicWrapper(Type type)
        {
            this.type = type;
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            PropertyInfo property = type.GetProperty(binder.Name, flags);
            FieldInfo field = property == null ? type.GetField(binder.Name, flags) : null;
            result = property != null ? property.GetValue(null, null) : field != null ? field.GetValue(null) : null;
            return property != null || field != null;
        }

        public override bool TryInvokeMember(InvokeMemberBinder binder, object[] args, out object result)
        {
            result = type.InvokeMember(binder.Name, flags | BindingFlags.InvokeMethod, null, null, args);
            return true;
        }
    }
}
