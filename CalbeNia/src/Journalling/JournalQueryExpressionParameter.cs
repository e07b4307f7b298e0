using System.Collections.Generic;

namespace CalbeNia.Journalling
{
    /// <summary>
    /// A value in a query: a constant, a place holder whose value a delegate gives when the query
    /// runs, or a place holder named in the query's Parameters.
    /// </summary>
    public class JournalQueryExpressionParameter
    {
        protected object value;

        /// <summary>
        /// The query that owns the expression tree; JournalQuery sets it.
        /// </summary>
        public JournalQuery Query { get; set; }

        public virtual object Value
        {
            get { return value; }
            set { this.value = value; }
        }

        public JournalQueryExpressionParameter()
        {
        }

        public JournalQueryExpressionParameter(object value)
        {
            this.value = value;
        }

        public class Delegated<TModel> : JournalQueryExpressionParameter
        {
            private JournalQuery.JournalQueryParameterPlaceHolderDelegate<TModel> getter;

            public Delegated(JournalQuery.JournalQueryParameterPlaceHolderDelegate<TModel> getter)
            {
                this.getter = getter;
            }

            public override object Value
            {
                get { return getter(); }
                set { }
            }
        }

        public class Named<TModel> : JournalQueryExpressionParameter
        {
            public string Name { get; private set; }

            public Named(string name)
            {
                Name = name;
            }

            public override object Value
            {
                get { return Query.Parameters[Name]; }
                set { Query.Parameters[Name] = value; }
            }
        }
    }

    /// <summary>
    /// Values of a query's named place holders, by name.
    /// </summary>
    public class JournalQueryParameterCollection : Dictionary<string, object>
    {
    }
}
