/*
 * Generates proxy types for message types whose property getters are redirected to GetField on the
 * IMessageContext passed to the proxy's constructor, so reading a property returns the field of
 * that name. One aspect context is shared by every type this instance builds and is saved through
 * Save.
 */
using System;
using System.Reflection;
using CalbeNia.Aspect;
using CalbeNia.Aspect.ProxyBuilder;
using LorvoNo.Connector.Plumbing;

namespace LorvoNo.Connector
{
    public class MessageProxy
    {

        CalbeNia.Aspect.AspectContext context = new AspectContext();

        public IField GetField(IMessageContext context,string propertyName)
        {
            return context.GetField(propertyName);
        }

        public AspectType BuildMessage(Type messageType)
        {
            if (!typeof(IMessage).IsAssignableFrom(messageType))
                throw new ArgumentException("Type doesn't inherit from IMessage!");

            // Build defining class and constructor
            DynamicProxyBuilder proxy = new DynamicProxyBuilder(this.context, messageType);
            // The generated constructor takes the context under this name, and the getter
            // redirection injects it by the same name, so the two strings must match.
            proxy.DefineConstructorContext("messageContext", typeof(IMessageContext));
            this.BuildMessageProperties(proxy, messageType);

            // GetProperties on an interface type does not return the properties of its base
            // interfaces, so each interface is walked as well.
            foreach (Type type in messageType.GetInterfaces())
            {
                BuildMessageProperties(proxy, type);
            }

            // E voila!
            return proxy.FinalizeType();
        }

        private void BuildMessageProperties(DynamicProxyBuilder proxy, Type innerType)
        {
            PropertyInfo[] properties = innerType.GetProperties();

            // Build IField properties
            foreach (PropertyInfo pinfo in properties)
            {
                // GetField is found through reflection by name and parameter types, so renaming it
                // or changing its signature breaks every generated getter; the property name is
                // injected as a constant and becomes the field name looked up.
                var getter = new RedirectionTarget(this, GetType().GetMethod("GetField", new Type[] { typeof(IMessageContext), typeof(string) }),
                    RedirectionParameter.InjectContextObject("messageContext"),
                    RedirectionParameter.InjectValue(pinfo.Name));
                // No setter target is supplied for the property.
                RedirectionTarget setter = null;
                proxy.DefineRedirectedProperty(pinfo, getter, setter);
            }
        }

        public void Save()
        {
            this.context.Save();
        }
    }
}
