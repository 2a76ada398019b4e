// Stand-in for the Welririx platform: the query operatives that select stored records.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Welririx.Core.Business;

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

        /// <summary>
        /// The values at a path; a first name that is not a property names the component's class,
        /// and a collection on the way gives the values of each of its items.
        /// </summary>
        internal static IEnumerable<object> Values(object component, string path)
        {
            IEnumerable<object> values = new[] { component };
            foreach (string name in path.Split('.').SkipWhile((n, i) => i == 0 && component.GetType().GetProperty(n) == null))
                values = values.Where(v => v != null)
                    .SelectMany(v => v is System.Collections.IEnumerable && !(v is string) ? ((System.Collections.IEnumerable)v).Cast<object>() : new[] { v })
                    .Select(v => Resolved(v))
                    .Select(v => v.GetType().GetProperty(name) == null ? null : v.GetType().GetProperty(name).GetValue(v, null))
                    .ToList();
            return values;
        }

        /// <summary>A child that holds only its key is read from the store, as a query joins it.</summary>
        private static object Resolved(object value)
        {
            Component child = value as Component;
            if (child == null || child.IsLoaded || child.ComponentKey <= 0)
                return value;
            Dictionary<string, object> record = Store.Get(child.GetType(), child.ComponentKey);
            if (record == null)
                return value;
            Component copy = (Component)Activator.CreateInstance(child.GetType());
            copy.Read(record, 1);
            return copy;
        }

        internal override bool Matches(object component)
        {
            string expected = Convert.ToString(_value, CultureInfo.InvariantCulture) ?? string.Empty;
            return Values(component, _path).Any(value =>
            {
                string actual = Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty;
                if (_operator == ComparisonOperator.Contains)
                    return actual.IndexOf(expected, StringComparison.OrdinalIgnoreCase) >= 0;
                // A date matches its day, an enum any of its names or its number.
                DateTime day;
                if (value is DateTime && DateTime.TryParse(expected, CultureInfo.InvariantCulture, DateTimeStyles.None, out day))
                    return ((DateTime)value).Date == day.Date;
                if (value is Enum && (Enum.IsDefined(value.GetType(), expected) || expected.Length > 0 && expected.All(char.IsDigit)))
                    return Equals(Enum.Parse(value.GetType(), expected), value);
                return string.Equals(actual, expected, StringComparison.OrdinalIgnoreCase);
            });
        }
    }

    public class DBOperativeCollection : List<DBOperative>
    {
    }
}
