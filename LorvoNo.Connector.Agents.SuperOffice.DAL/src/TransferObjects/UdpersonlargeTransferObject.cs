/*
 * Holds one row made of an integer id and nine nullable strings, and moves it between typed fields
 * and a flat object array. GetObject writes the values by position: index 0 is the id and indexes
 * 1 to 9 are string41 to string49. SetObject reads the same positions back, so the two methods
 * must keep the same order. The primary key shares its state with udpersonLargeId through the
 * closures set up in the constructor.
 */
using System;
using CalbeNia.DAL;
using CalbeNia.DAL.Interface;
namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
    public class UdpersonlargeTransferObject : ITransferObject, IPrimaryKeyAccessor
    {
        protected PrimaryKey _primaryKey;
        protected int udpersonLargeId;
        protected string string41;
        protected string string42;
        protected string string43;
        protected string string44;
        protected string string45;
        protected string string46;
        protected string string47;
        protected string string48;
        protected string string49;
        public UdpersonlargeTransferObject() : base()
        {
            // The key reads and writes udpersonLargeId through closures, so setting the key value
            // changes the field and the reverse. SetID writes a given key's values through it.
            _primaryKey = new PrimaryKey(new[] { new PrimaryKeyValue(0, typeof(int), () => udpersonLargeId, (value) => udpersonLargeId = (int)value) });
        }
        PrimaryKey IPrimaryKeyAccessor.GetID()
        {
            return _primaryKey;
        }
        void IPrimaryKeyAccessor.SetID(PrimaryKey key)
        {
            _primaryKey.Values = key.Values;
        }
        object[] ITransferObject.GetObject()
        {
            // A null string becomes DBNull.Value, so the array carries a database null rather than
            // a C# null. The id is a boxed int and is never null.
            return new object[] {udpersonLargeId,string41 ?? (object)DBNull.Value,string42 ?? (object)DBNull.Value,string43 ?? (object)DBNull.Value,string44 ?? (object)DBNull.Value,string45 ?? (object)DBNull.Value,string46 ?? (object)DBNull.Value,string47 ?? (object)DBNull.Value,string48 ?? (object)DBNull.Value,string49 ?? (object)DBNull.Value};
        }
        void ITransferObject.SetObject(IFactoryTypeConverter typeConverter, object[] values)
        {
            // Without a converter, index 0 must already be a boxed int, and the other slots must
            // be strings or DBNull. Any other type throws InvalidCastException, and an array
            // shorter than ten throws IndexOutOfRangeException.
            if (typeConverter == null)
            {
                udpersonLargeId = (int)(values[0]);
                // This reverses the GetObject mapping. For example, DBNull.Value gives a null
                // string41, and "abc" stays "abc".
                string41 = (string)(values[1] == DBNull.Value ? null : values[1]);
                string42 = (string)(values[2] == DBNull.Value ? null : values[2]);
                string43 = (string)(values[3] == DBNull.Value ? null : values[3]);
                string44 = (string)(values[4] == DBNull.Value ? null : values[4]);
                string45 = (string)(values[5] == DBNull.Value ? null : values[5]);
                string46 = (string)(values[6] == DBNull.Value ? null : values[6]);
                string47 = (string)(values[7] == DBNull.Value ? null : values[7]);
                string48 = (string)(values[8] == DBNull.Value ? null : values[8]);
                string49 = (string)(values[9] == DBNull.Value ? null : values[9]);
            }
            else
            {
                // With a converter, each raw value is first converted to the field's type. The
                // cast still throws if the converter returns another type, and a null result for
                // the int id fails on unboxing.
                udpersonLargeId = (int)typeConverter.ConvertSetValue(values[0], typeof(int));
                string41 = (string)typeConverter.ConvertSetValue(values[1], typeof(string));
                string42 = (string)typeConverter.ConvertSetValue(values[2], typeof(string));
                string43 = (string)typeConverter.ConvertSetValue(values[3], typeof(string));
                string44 = (string)typeConverter.ConvertSetValue(values[4], typeof(string));
                string45 = (string)typeConverter.ConvertSetValue(values[5], typeof(string));
                string46 = (string)typeConverter.ConvertSetValue(values[6], typeof(string));
                string47 = (string)typeConverter.ConvertSetValue(values[7], typeof(string));
                string48 = (string)typeConverter.ConvertSetValue(values[8], typeof(string));
                string49 = (string)typeConverter.ConvertSetValue(values[9], typeof(string));
            }
        }
    }
}
