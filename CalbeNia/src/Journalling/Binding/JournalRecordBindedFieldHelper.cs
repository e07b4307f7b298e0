/*
 * Turns a lambda such as m => m.Amount into a query field named after the property it reads, by
 * decoding the lambda's IL rather than running it. The decoder yields instructions until it
 * returns null, and the first call or callvirt decides the outcome. If that call is the public
 * getter of a property carrying JournalRecordBindedAttribute, the field takes that property's
 * name. That name matches the column JournalRecordBindedSource builds for the property. Any other
 * shape throws.
 */
using System;
using CalbeNia.Aspect.Decoder;
using OpCodes = System.Reflection.Emit.OpCodes;
using System.Reflection;
using Enumerable = System.Linq.Enumerable;
using System.Linq;
using System.Xml.Serialization;

namespace CalbeNia.Journalling.Binding
{
    public static class JournalRecordBindedFieldHelper
    {
        public static JournalQueryExpressionField Field(Delegate stronglyTypedField)
        {
            ILDecoder decoder = new ILDecoder(stronglyTypedField.Method);


            ILInstruction instruction = null;
            while ((instruction = decoder.NextInstruction()) != null)
            {
                // Only the first call matters: for m => m.Amount the compiled body starts by
                // calling get_Amount, so later instructions are never looked at, and a lambda
                // whose first call is not a public property getter ends in the exception below.
                if (instruction.OpCode == OpCodes.Call || instruction.OpCode == OpCodes.Callvirt)
                {
                    MethodBase methodBase = ((ILOperandValueMethod)instruction.Operand).Method;

                    foreach (PropertyInfo propertyInfo in methodBase.DeclaringType.GetProperties())
                    {
                        MethodBase getMethod = propertyInfo.GetGetMethod();

                        // Matches the called method against the public getter of each public
                        // property on the type that declares the called method.
                        if (methodBase.Equals(getMethod))
                        {
                            object[] customAttributes = propertyInfo.GetCustomAttributes(typeof(JournalRecordBindedAttribute), true);

                            if (customAttributes == null || customAttributes.Length < 1)
                            {
                                throw new ArgumentException("Requested strongly typed field does not have JournalRecordBinded attribute: " + propertyInfo.DeclaringType.Name + propertyInfo.Name);
                            }

                            // The field name is the bare property name, the same name
                            // BuildDescriptor gives that property's column.
                            return new JournalQueryExpressionField(propertyInfo.Name);
                        }
                    }

                    throw new ArithmeticException("Cannot locate requested strongly typed field on property getter: " + methodBase.DeclaringType + "." + methodBase.Name + "!");
                }
            }


            throw new ArithmeticException("Cannot locate requested strongly typed field on delegate: " + stronglyTypedField.Method.Name + "!");

        }
    }
}
