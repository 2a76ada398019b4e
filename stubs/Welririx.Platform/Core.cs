// Stand-in for the Welririx platform: results, conversions and defaults of Welririx.Core.
using System;
using System.Globalization;

namespace Welririx.Core
{
    public enum ResultSeverity { Success, Information, Error, error, ERROR, Terminating }

    /// <summary>The outcome of a platform or business call; results add up to the first failure.</summary>
    public class Result
    {
        public const long InUseCode = 6012;
        public const long NoDataFoundCode = 1403;
        public const long RecordChangedCode = 6011;

        public static readonly Result Success = new Result(0, ResultSeverity.Success, null, null);
        public static readonly Result NoDataFound = new Result(NoDataFoundCode, ResultSeverity.Information, "No data found", null);

        public Result(long code, ResultSeverity severity, string message, Exception exception)
        {
            Code = code;
            Severity = severity;
            Message = message;
            Exception = exception;
        }

        public Result(object source, long code, ResultSeverity severity, string message)
            : this(code, severity, message, null)
        {
        }

        public long Code { get; private set; }
        public ResultSeverity Severity { get; private set; }
        public string Message { get; private set; }
        public Exception Exception { get; private set; }

        public bool IsSuccess
        {
            get { return Severity < ResultSeverity.Error; }
        }

        public bool IsNoDataFound
        {
            get { return Code == NoDataFoundCode; }
        }

        public bool IsTerminating
        {
            get { return Severity == ResultSeverity.Terminating; }
        }

        public static Result Failure(long code, string message)
        {
            return new Result(code, ResultSeverity.Error, message, null);
        }

        /// <summary>Keeps the first failure; otherwise the more telling of two successes.</summary>
        public static Result operator +(Result first, Result second)
        {
            if (first == null || ReferenceEquals(first, Success))
                return second ?? Success;
            if (second == null || ReferenceEquals(second, Success) || !first.IsSuccess)
                return first;
            return second;
        }

        public override string ToString()
        {
            return Message ?? Severity.ToString();
        }
    }

    public static class Converter
    {
        public static int CastToInt(object value)
        {
            if (value == null || value is DBNull)
                return 0;
            if (value is string)
            {
                double number;
                return double.TryParse((string)value, NumberStyles.Any, CultureInfo.InvariantCulture, out number) ? (int)number : 0;
            }
            return System.Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }

        public static double CastToDouble(object value)
        {
            if (value == null || value is DBNull)
                return 0;
            if (value is string)
            {
                double number;
                return double.TryParse((string)value, NumberStyles.Any, CultureInfo.InvariantCulture, out number) ? number : 0;
            }
            return System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }

        public static string CastToString(object value)
        {
            return value == null || value is DBNull ? string.Empty : System.Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }

    public static class NullDefault
    {
        public static readonly DateTime DateTimeDefault = DateTime.MinValue;
    }
}

namespace Welririx.Core.ServerApplication
{
    public static class Strings
    {
        public static string LoadLocalString(string id, object applet)
        {
            return id;
        }
    }

    public static class SysConfig
    {
        public static int MaximumUnPagedLookups
        {
            get { return 500; }
        }
    }
}
