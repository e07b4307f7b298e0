/*
 * Builds query conditions as expression trees through overloaded C# operators, so code like
 * Field("Amount") > 10 & Field("Kind") == 2 yields a tree of JournalQueryExpression nodes and not
 * a bool. Leaves are field names or parameters, and every other node joins a left and a right
 * subtree with a comparison, And or Or. A JournalQuery wraps the root and, whenever its expression
 * is set, walks the tree to point every parameter at itself. ToExpressionString prints the tree in
 * order for display.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection.Emit;
using CalbeNia.Journalling.Binding;

namespace CalbeNia.Journalling
{
    public class JournalQuery
    {
        /// <summary>
        /// Lets a lambda like m =&gt; m.Amount name a field; the lambda's IL is decoded and the
        /// lambda itself is not invoked.
        /// </summary>
        public delegate object JournalQueryBindedFieldDelegate<TModel>(TModel model) where TModel : IJournalRecordBindable;

        public delegate TModel JournalQueryParameterPlaceHolderDelegate<TModel>();

        /// <summary>
        /// The returned field converts implicitly into a Field leaf node.
        /// </summary>
        public static JournalQueryExpression Field(string fieldName)
        {
            return new JournalQueryExpressionField(fieldName);
        }

        public static JournalQueryExpression Field<TModel>(JournalQueryBindedFieldDelegate<TModel> stronglyTypedField) where TModel : IJournalRecordBindable
        {
            return JournalRecordBindedFieldHelper.Field(stronglyTypedField);
        }

        /// <summary>
        /// Both PlaceHolder overloads return a parameter leaf through the implicit conversion; one
        /// wraps the given delegate, the other only a name.
        /// </summary>
        public static JournalQueryExpression PlaceHolder<TModel>( JournalQueryParameterPlaceHolderDelegate<TModel> placeHolderValueGetter )
        {
            return new JournalQueryExpressionParameter.Delegated<TModel>( placeHolderValueGetter );
        }

        public static JournalQueryExpression PlaceHolder<TModel>( string parameterName)
        {
            return new JournalQueryExpressionParameter.Named<TModel>(parameterName);
        }

        protected JournalQueryExpression expression;

        /// <summary>
        /// Stored for the provider; nothing in this class reads it.
        /// </summary>
        protected object providerData;

        protected IJournalSource source;

        public object ProviderData
        {
            get { return providerData; }
            set { providerData = value; }
        }
        
        public IJournalSource Source
        {
            get { return source; }
            set { source = value; }
        }

        public JournalQueryExpression Expression
        {
            get { return expression; }
            // Setting a new tree re-runs InitializeExpression so its parameters point at this
            // query; a null value throws there.
            set 
            { 
                expression = value;
                InitializeExpression();
            }
        }

        public JournalQueryParameterCollection Parameters
        {
            get { return parameters; }
        }

        protected JournalQueryParameterCollection parameters = new JournalQueryParameterCollection();

        /// <summary>
        /// The expression must not be null, since it is initialized right away.
        /// </summary>
        public JournalQuery(JournalQueryExpression expression)
        {
            this.expression = expression;
            InitializeExpression();

        }

        public JournalQuery(IJournalSource source, JournalQueryExpression expression)
        {
            this.source = source;
            this.expression = expression;
            InitializeExpression();
        }

        /// <summary>
        /// Each parameter node in the tree gets its Query set to this query, through
        /// JournalQueryExpression.Initialize.
        /// </summary>
        protected void InitializeExpression()
        {
            expression.Initialize(this);
        }
    }

    public class JournalQueryExpression
    {
        /// <summary>
        /// Field and Parameter mark leaf nodes that use field or parameter; the other values mark
        /// inner nodes that join Left and Right.
        /// </summary>
        public enum QueryOperator
        {
            Field,
            Parameter,
            Equal,
            NotEqual,
            Larger,
            LargerOrEqual,
            Smaller,
            SmallerOrEqual,
            And,
            Or
        }

        protected QueryOperator queryOperator;

        protected JournalQueryExpression left;

        protected JournalQueryExpression right;

        protected JournalQueryExpressionField field;

        protected JournalQueryExpressionParameter parameter;

        public QueryOperator Operator
        {
            get { return queryOperator; }
            set { queryOperator = value; }
        }

        /// <summary>
        /// ReferenceEquals is needed because == is overloaded to build an expression, so comparing
        /// with null through == would not give a bool test.
        /// </summary>
        public bool HasLeft
        {
            get { return !ReferenceEquals(left, null); }
        }

        public bool HasRight
        {
            get { return !ReferenceEquals(right, null); }
        }

        public JournalQueryExpression Left
        {
            get { return left; }
            set { left = value; }
        }

        public JournalQueryExpression Right
        {
            get { return right; }
            set { right = value; }
        }

        public JournalQueryExpressionField Field
        {
            get { return this.field; }
            set { this.field = value; }
        }

        public JournalQueryExpressionParameter Parameter
        {
            get { return parameter; }
            set { parameter = value; }
        }

        public JournalQueryExpression()
        {
        }

        public JournalQueryExpression(JournalQueryExpressionField field)
        {
            this.queryOperator = JournalQueryExpression.QueryOperator.Field;
            this.field = field;
        }

        public JournalQueryExpression(JournalQueryExpressionParameter parameter)
        {
            this.queryOperator = JournalQueryExpression.QueryOperator.Parameter;
            this.parameter = parameter;
        }

        public JournalQueryExpression(QueryOperator queryOperator, JournalQueryExpression left, JournalQueryExpression right)
        {
            this.queryOperator = queryOperator;
            this.left = left;
            this.right = right;
        }

        /// <summary>
        /// Lets every parameter leaf, however deep in the tree, reach the owning query.
        /// </summary>
        public void Initialize(JournalQuery query)
        {
            foreach (JournalQueryExpressionParameter queryParameter in GetExpressionTreeParameters())
            {
                queryParameter.Query = query;
            }
        }

        /// <summary>
        /// Yields parameters in order: left subtree, this node, right subtree. For (A == p1) &amp;
        /// (B &gt; p2) that gives p1 then p2.
        /// </summary>
        public IEnumerable<JournalQueryExpressionParameter> GetExpressionTreeParameters()
        {
            if (HasLeft)
            {
                foreach (JournalQueryExpressionParameter parameter in left.GetExpressionTreeParameters())
                {
                    yield return parameter;
                }
            }

            if (queryOperator == QueryOperator.Parameter)
            {
                yield return parameter;
            }

            if (HasRight)
            {
                foreach (JournalQueryExpressionParameter parameter in right.GetExpressionTreeParameters())
                {
                    yield return parameter;
                }
            }
        }

        /// <summary>
        /// Prints the tree in order with single spaces and no parentheses: (A == B) &amp; (C &gt;
        /// D) prints as "A == B &amp;&amp; C &gt; D", so grouping is not visible.
        /// </summary>
        public string ToExpressionString()
        {
            StringBuilder builder = new StringBuilder();

            if (HasLeft)
            {
                builder.Append(left.ToExpressionString());
            }

            // For a leaf the builder is still empty here, so no leading space is added.
            if (builder.Length > 0)
            {
                builder.Append(" ");
            }

            builder.Append(ToString());


            if (HasRight)
            {
                if (builder.Length > 0)
                {
                    builder.Append(" ");
                }

                builder.Append(right.ToExpressionString());
            }

            return builder.ToString();
        }

        public override string ToString()
        {
            switch (queryOperator)
            {
                case QueryOperator.Field:
                    return this.field.FieldName;
                case QueryOperator.Parameter:
                    // A parameter whose Value is null prints as <NULL>.
                    return (parameter.Value ?? "<NULL>").ToString();
                case QueryOperator.And:
                    return "&&";
                case QueryOperator.Or:
                    return "||";
                case QueryOperator.Equal:
                    return "==";
                case QueryOperator.NotEqual:
                    return "!=";
                case QueryOperator.Larger:
                    return ">";
                case QueryOperator.LargerOrEqual:
                    return ">=";
                case QueryOperator.Smaller:
                    return "<";
                case QueryOperator.SmallerOrEqual:
                    return "<=";
                default:
                    return "UNKNOWN";
            }
        }


        /// <summary>
        /// These conversions let a field or parameter stand wherever an expression is expected, by
        /// wrapping it in a leaf node.
        /// </summary>
        public static implicit operator JournalQueryExpression(JournalQueryExpressionField field)
        {
            return new JournalQueryExpression(field);
        }

        public static implicit operator JournalQueryExpression(JournalQueryExpressionParameter parameter)
        {
            return new JournalQueryExpression(parameter);
        }

        //Operator support
        public static JournalQueryExpression operator ==(JournalQueryExpression left, JournalQueryExpression right)
        {
            return new JournalQueryExpression(JournalQueryExpression.QueryOperator.Equal, left, right);
        }

        /// <summary>
        /// A plain value on the right, such as 5 in Field("Id") == 5, is wrapped in a new parameter
        /// leaf; every overload taking Object below does the same.
        /// </summary>
        public static JournalQueryExpression operator ==(JournalQueryExpression left, Object right)
        {
            return new JournalQueryExpression(JournalQueryExpression.QueryOperator.Equal, left, new JournalQueryExpressionParameter(right));
        }

        public static JournalQueryExpression operator !=(JournalQueryExpression left, JournalQueryExpression right)
        {
            return new JournalQueryExpression(JournalQueryExpression.QueryOperator.NotEqual, left, right);
        }

        public static JournalQueryExpression operator !=(JournalQueryExpression left, Object right)
        {
            return new JournalQueryExpression(JournalQueryExpression.QueryOperator.NotEqual, left, new JournalQueryExpressionParameter(right));
        }

        public static JournalQueryExpression operator >(JournalQueryExpression left, JournalQueryExpression right)
        {
            return new JournalQueryExpression(JournalQueryExpression.QueryOperator.Larger, left, right);
        }

        public static JournalQueryExpression operator >(JournalQueryExpression left, Object right)
        {
            return new JournalQueryExpression(JournalQueryExpression.QueryOperator.Larger, left, new JournalQueryExpressionParameter(right));
        }

        public static JournalQueryExpression operator >=(JournalQueryExpression left, JournalQueryExpression right)
        {
            return new JournalQueryExpression(JournalQueryExpression.QueryOperator.LargerOrEqual, left, right);
        }

        public static JournalQueryExpression operator >=(JournalQueryExpression left, Object right)
        {
            return new JournalQueryExpression(JournalQueryExpression.QueryOperator.LargerOrEqual, left, new JournalQueryExpressionParameter(right));
        }

        public static JournalQueryExpression operator <(JournalQueryExpression left, JournalQueryExpression right)
        {
            return new JournalQueryExpression(JournalQueryExpression.QueryOperator.Smaller, left, right);
        }

        public static JournalQueryExpression operator <(JournalQueryExpression left, Object right)
        {
            return new JournalQueryExpression(JournalQueryExpression.QueryOperator.Smaller, left, new JournalQueryExpressionParameter(right));
        }

        public static JournalQueryExpression operator <=(JournalQueryExpression left, JournalQueryExpression right)
        {
            return new JournalQueryExpression(JournalQueryExpression.QueryOperator.SmallerOrEqual, left, right);
        }

        public static JournalQueryExpression operator <=(JournalQueryExpression left, Object right)
        {
            return new JournalQueryExpression(JournalQueryExpression.QueryOperator.SmallerOrEqual, left, new JournalQueryExpressionParameter(right));
        }


        /// <summary>
        /// &amp; and | build And and Or nodes. Under C# precedence they bind looser than the
        /// comparisons, so a &gt; 1 &amp; b &lt; 2 groups as (a &gt; 1) &amp; (b &lt; 2).
        /// </summary>
        public static JournalQueryExpression operator &(JournalQueryExpression left, JournalQueryExpression right)
        {
            return new JournalQueryExpression(JournalQueryExpression.QueryOperator.And, left, right);
        }

        public static JournalQueryExpression operator |(JournalQueryExpression left, JournalQueryExpression right)
        {
            return new JournalQueryExpression(JournalQueryExpression.QueryOperator.Or, left, right);
        }


        /// <summary>
        /// Both true and false return false so that &amp;&amp; and || also build nodes. x
        /// &amp;&amp; y is evaluated as false(x) ? x : x &amp; y, and x || y as true(x) ? x : x |
        /// y, so each always reaches &amp; or | and never short-circuits.
        /// </summary>
        public static bool operator true(JournalQueryExpression left)
        {
            return false;
        }

        public static bool operator false(JournalQueryExpression left)
        {
            return false;
        }
    }

    /// <summary>
    /// Names a record column; JournalRecordBindedFieldHelper fills it with a property name, which
    /// is also the column name BuildDescriptor uses.
    /// </summary>
    public class JournalQueryExpressionField
    {
        protected string fieldName;

        public string FieldName
        {
            get { return fieldName; }
            set { fieldName = value; }
        }

        public JournalQueryExpressionField()
        {
        }

        public JournalQueryExpressionField(string fieldName)
        {
            this.fieldName = fieldName;
        }
    }
}
