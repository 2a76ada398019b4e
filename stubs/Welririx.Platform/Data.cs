// Stand-in for the Welririx platform: the query operatives that select stored records.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Welririx.Core.Data
{
    public enum ComparisonOperator { Equal, EqualTo, Equals, Contains }

    /// <summary>A condition on a stored record.</summary>
    public abstract class DBOperative
    {
        internal abstract bool Matches(object component);
    }

    /// <summary>A condition on a property path of a component ("RiskCostMultiplier.RiskBook.RiskBookKey").</summary>
    public class IDOperativeByCommonID : DBOperative
    {
        private readonly string _path;
        private readonly ComparisonOperator _operator;
        private readonly object _value;

        public IDOperativeByCommonID(string productFamily, string path, ComparisonOperator comparison, object value)
        {
            _path = path;
            _operator = comparison;
            _value = value;
        }

        /// <summary>The value at a path; a first name that is not a property names the component's class.</summary>
        internal static object Value(object component, string path)
        {
            object value = component;
            foreach (string name in path.Split('.').SkipWhile((n, i) => i == 0 && component.GetType().GetProperty(n) == null))
            {
                if (value == null)
                    return null;
                System.Reflection.PropertyInfo property = value.GetType().GetProperty(name);
                if (property == null)
                    return null;
                value = property.GetValue(value, null);
            }
            return value;
        }

        internal override bool Matches(object component)
        {
            string actual = Convert.ToString(Value(component, _path), CultureInfo.InvariantCulture) ?? string.Empty;
            string expected = Convert.ToString(_value, CultureInfo.InvariantCulture) ?? string.Empty;
            return _operator == ComparisonOperator.Contains
                ? actual.IndexOf(expected, StringComparison.OrdinalIgnoreCase) >= 0
                : string.Equals(actual, expected, StringComparison.OrdinalIgnoreCase);
        }
    }

    public class DBOperativeCollection : List<DBOperative>
    {
    }
}
