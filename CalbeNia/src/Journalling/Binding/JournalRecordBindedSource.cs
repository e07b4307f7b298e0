/*
 * Maps the attributed properties of model classes to the columns of one journal record and
 * converts values both ways. LookupBindableProperties collects properties in the order reflection
 * lists them. BuildDescriptor then appends one column per property and fits each with read and
 * write delegates; only after that can Serialize and DeserializeModel run. Column i among the
 * bound columns holds bound property i, so Serialize writes values in list order and
 * DeserializeModel seeks to the same index. The generic subclass makes both setup calls in its
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using System.Xml.Serialization;
using System.IO;
using Enumerable = System.Linq.Enumerable;

namespace CalbeNia.Journalling.Binding
{
    public class JournalRecordBindedSource : JournalSource
    {
        /// <summary>
        /// Reads the next value of one column from the tuple reader and turns it into the
        /// property's type.
        /// </summary>
        protected delegate object ReadJournalRecordValueDelegate(JournalRecordTupleReader reader);
        /// <summary>
        /// Turns a property value into what the column stores, e.g. a DateTime into its Ticks as a
        /// long.
        /// </summary>
        protected delegate object WriteJournalRecordValueDelegate(object value);


        /// <summary>
        /// One bound property together with its converters; the two delegates stay null until
        /// BuildDescriptor sets them.
        /// </summary>
        protected class BindedProperty
        {
            public bool SerializeAsXml
            {
                get;
                set;
            }

            public PropertyInfo Property
            {
                get;
                set;
            }

            public ReadJournalRecordValueDelegate ReadJournalRecordValue
            {
                get;
                set;
            }

            public WriteJournalRecordValueDelegate WriteJournalRecordValue
            {
                get;
                set;
            }
        }


        public override string SourceId
        {
            get { return sourceId; }
        }

        protected string sourceId;

        /// <summary>
        /// The index in this list equals the column position among the bound columns; Serialize and
        /// DeserializeModel both rely on that.
        /// </summary>
        protected List<BindedProperty> bindedProperties = new List<BindedProperty>();

        public JournalRecordBindedSource(string sourceId)
        {
            this.sourceId = sourceId;
        }

        public virtual void LookupBindableProperties<TModel>() where TModel : IJournalRecordBindable
        {
            LookupBindableProperties(typeof(TModel));
        }

        /// <summary>
        /// Each call appends to bindedProperties, so calling it for several model types lets their
        /// properties share one record.
        /// </summary>
        public virtual void LookupBindableProperties(Type type)
        {
            foreach (PropertyInfo property in type.GetProperties())
            {
                foreach (object attribute in property.GetCustomAttributes(typeof(JournalRecordBindedAttribute), true))
                {
                    JournalRecordBindedAttribute bindedAttribute = (JournalRecordBindedAttribute)attribute;

                    bindedProperties.Add(new BindedProperty() { Property = property, SerializeAsXml = bindedAttribute.SerializeAsXml });

                    //We are checking only first attribute instance
                    break;
                }
            }
        }

        /// <summary>
        /// Call once, after every LookupBindableProperties call: each run appends a new column per
        /// property through Extend, and the delegates it sets are what Serialize and
        /// DeserializeModel invoke. Types are matched exactly, so a type not handled below, such as
        /// int? or an enum, throws unless SerializeAsXml is set.
        /// </summary>
        public virtual void BuildDescriptor()
        {
            List<JournalRecordColumnDescriptor> columnDescriptors = new List<JournalRecordColumnDescriptor>();

            foreach (BindedProperty property in bindedProperties)
            {
                if (property.SerializeAsXml)
                {
                    columnDescriptors.Add(JournalRecordColumnDescriptor.Build(property.Property.Name, JournalRecordColumnType.String));

                    // Copied into a local declared inside the loop, so each pair of delegates
                    // captures its own property type and not one variable shared by all
                    // iterations.
                    Type type = property.Property.PropertyType;

                    // A null or empty string reads back as null; otherwise a new XmlSerializer for
                    // the property type rebuilds the object.
                    property.ReadJournalRecordValue = delegate(JournalRecordTupleReader reader)
                                                          {
                                                              string xmlValue = reader.NextString();

                                                              if (!string.IsNullOrEmpty(xmlValue))
                                                              {
                                                                  XmlSerializer serializer = new XmlSerializer(type);
                                                                  return serializer.Deserialize(new StringReader(xmlValue));
                                                              }

                                                              return null;
                                                          };

                    // Null stays null, so the column holds no value; any other object is written
                    // as a whole XML document string.
                    property.WriteJournalRecordValue = delegate(object value)
                                                           {
                                                               if (value == null)
                                                               {
                                                                   return null;
                                                               }

                                                               StringWriter writer = new StringWriter();
                                                               XmlSerializer serializer = new XmlSerializer(type);
                                                               serializer.Serialize(writer, value);
                                                               return writer.ToString();
                                                           };

                }
                else if (property.Property.PropertyType.Equals(typeof(string)))
                {
                    columnDescriptors.Add(JournalRecordColumnDescriptor.Build(property.Property.Name, JournalRecordColumnType.String));

                    property.ReadJournalRecordValue = delegate(JournalRecordTupleReader reader) { return reader.NextString(); };
                    // Null passes through; anything else goes through ToString, which for a string
                    // returns the string itself.
                    property.WriteJournalRecordValue = delegate(object value)
                                                           {
                                                               if (value == null)
                                                               {
                                                                   return null;
                                                               }

                                                               return value.ToString();
                                                           };

                }
                else if (property.Property.PropertyType.Equals(typeof(bool)))
                {
                    columnDescriptors.Add(JournalRecordColumnDescriptor.Build(property.Property.Name, JournalRecordColumnType.Integer));

                    // Kept in an integer column: true writes 1 and false writes 0 through
                    // Convert.ToInt64. On reading, the integer is cast to int, and any nonzero
                    // value comes back true.
                    property.ReadJournalRecordValue =
                        delegate(JournalRecordTupleReader reader) { return Convert.ToBoolean((int)reader.NextInteger()); };
                    property.WriteJournalRecordValue = delegate(object value) { return Convert.ToInt64(value); };
                }
                else if (property.Property.PropertyType.Equals(typeof(int)))
                {
                    columnDescriptors.Add(JournalRecordColumnDescriptor.Build(property.Property.Name, JournalRecordColumnType.Integer));

                    // Written widened to long and read back through Convert.ToInt32, which throws
                    // OverflowException if the stored value lies outside the int range.
                    property.ReadJournalRecordValue =
                        delegate(JournalRecordTupleReader reader) { return Convert.ToInt32(reader.NextInteger()); };
                    property.WriteJournalRecordValue = delegate(object value) { return Convert.ToInt64(value); };
                }
                else if (property.Property.PropertyType.Equals(typeof(long)))
                {
                    columnDescriptors.Add(JournalRecordColumnDescriptor.Build(property.Property.Name, JournalRecordColumnType.Integer));

                    property.ReadJournalRecordValue = delegate(JournalRecordTupleReader reader) { return reader.NextInteger(); };
                    property.WriteJournalRecordValue = delegate(object value) { return Convert.ToInt64(value); };
                }
                else if (property.Property.PropertyType.Equals(typeof(byte[])))
                {
                    columnDescriptors.Add(JournalRecordColumnDescriptor.Build(property.Property.Name, JournalRecordColumnType.Binary));

                    property.ReadJournalRecordValue = delegate(JournalRecordTupleReader reader) { return reader.NextBinary(); };
                    // The write delegate returns the same array reference it was given.
                    property.WriteJournalRecordValue = delegate(object value) { return value; };
                }
                else if (property.Property.PropertyType.Equals(typeof(DateTime)))
                {
                    columnDescriptors.Add(JournalRecordColumnDescriptor.Build(property.Property.Name, JournalRecordColumnType.Integer));

                    // Stored as the tick count, so full precision survives, but new
                    // DateTime(ticks) reads back with DateTimeKind.Unspecified whatever kind was
                    // written.
                    property.ReadJournalRecordValue = delegate(JournalRecordTupleReader reader) { return new DateTime(reader.NextInteger()); };
                    property.WriteJournalRecordValue = delegate(object value) { return ((DateTime)value).Ticks; };
                }
                else
                {
                    throw new ArgumentException(
                        "Unsupported journal type request for bindable property: " + property.Property.DeclaringType.Name + "." +
                        property.Property.Name + " Type: " + property.Property.PropertyType.Name);
                }
            }

            // Appends after any columns the descriptor already had. DeserializeModel seeks bound
            // property i to absolute position i, and that lines up when the descriptor started
            // empty, as the JournalSource constructor leaves it.
            Extend(columnDescriptors.ToArray());
        }


        /// <summary>
        /// Builds one record from one or more models, each bound property drawing its value from
        /// the matching model. models[0] supplies the record id, so at least one model is needed.
        /// </summary>
        public virtual JournalRecordBuilder Serialize(params IJournalRecordBindable[] models)
        {
            object[] values = new object[bindedProperties.Count];

            for (int i = 0; i < bindedProperties.Count; i++)
            {
                // The value is taken from the model whose runtime type equals the property's
                // declaring type, or else from the first model derived from it. If no model
                // matches, GetModel returns null and reading the value throws.
                values[i] = bindedProperties[i].WriteJournalRecordValue(GetModelValue(models, bindedProperties[i].Property));
            }

            return JournalRecordBuilder.Build(this, models[0].JournalRecordId, values);
        }

        protected object GetModelValue(IJournalRecordBindable[] models, PropertyInfo property)
        {
            return property.GetValue(GetModel(models, property), null);
        }

        /// <summary>
        /// An exact runtime-type match wins over a derived one: given models of type A and of B
        /// deriving from A, a property declared on A is read from the A instance even when B is
        /// listed first.
        /// </summary>
        protected IJournalRecordBindable GetModel(IJournalRecordBindable[] models, PropertyInfo property)
        {
            foreach (IJournalRecordBindable model in models)
            {
                if (model.GetType().Equals(property.DeclaringType))
                {
                    return model;
                }
            }

            foreach (IJournalRecordBindable model in models)
            {
                if (property.DeclaringType.IsInstanceOfType(model))
                {
                    return model;
                }
            }

            return null;
        }

        /// <summary>
        /// Untyped reading isn't offered by this source; records are read into a model through
        /// DeserializeModel instead.
        /// </summary>
        public override object Deserialize(JournalRecord record)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Fills only the properties the model's type declares or inherits, but the position
        /// advances for every bound property. A model can therefore read its own columns out of a
        /// record written from several models. Example with unrelated A and B: bound properties
        /// A.X, B.Y and A.Z sit in columns 0, 1 and 2, and an A model reads columns 0 and 2 and
        /// skips 1.
        /// </summary>
        public virtual IJournalRecordBindable DeserializeModel(JournalRecordReader recordReader, IJournalRecordBindable model)
        {
            // The record id comes from the source record, not from a column.
            model.JournalRecordId = recordReader.SourceRecord.RecordId;
            int position = 0;

            foreach (BindedProperty property in bindedProperties)
            {
                if (property.Property.DeclaringType.IsInstanceOfType(model))
                {
                    // Seeks absolutely rather than reading in sequence, because skipped properties
                    // leave their columns unread.
                    recordReader.Record.SeekAbsolute(position);

                    object value = property.ReadJournalRecordValue(recordReader.Record);

                    property.Property.SetValue(model, value, null);
                }
                position++;
            }

            return model;
        }

        public virtual TModel DeserializeModel<TModel>(JournalRecordReader recordReader) where TModel : IJournalRecordBindable, new()
        {
            TModel model = new TModel();

            DeserializeModel(recordReader, model);

            return model;
        }
    }

    /// <summary>
    /// Ready to use on construction: the constructor looks up TModel's bound properties and builds
    /// the descriptor, so no further setup call is needed.
    /// </summary>
    public class JournalRecordBindedSource<TModel> : JournalRecordBindedSource where TModel : IJournalRecordBindable, new()
    {
        public JournalRecordBindedSource(string sourceId)
            : base(sourceId)
        {
            LookupBindableProperties<TModel>();

            BuildDescriptor();
        }

        public virtual JournalRecordBuilder Serialize(TModel model)
        {
            return Serialize(new IJournalRecordBindable[] { model });
        }

        public TModel DeserializeModel(JournalRecord record)
        {
            return DeserializeModel<TModel>(new JournalRecordReader(record));
        }
    }
}
