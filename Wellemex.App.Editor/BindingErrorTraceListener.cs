/*
 * Turns each line written to this trace listener into a thrown BindingErrorException that carries
 * the line as its message. If the line matches the expected binding path-error text, a regular
 * expression extracts the source object and property and the target element and property, and sets
 * them on the exception.
 */
using System;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace Wellemex.App.Editor
{
    class BindingErrorException : Exception
    {
        public string SourceObject { get; set; }
        public string SourceProperty { get; set; }
        public string TargetElement { get; set; }
        public string TargetProperty { get; set; }

        public BindingErrorException()
        { }

        public BindingErrorException(string message) : base(message)
        { }
    }

    class BindingErrorTraceListener : TraceListener
    {
        private const string BindingErrorPattern =
            @"^BindingExpression path error" +
            @"(?:.+)'(.+)' property not found" + // 1: SourceProperty
            @"(?:.+)object[\s']+(.+?)'" +        // 2: SourceObject
            @"(?:.+)target element is '(.+?)'" + // 3: TargetElement
            @"(?:.+)target property is '(.+?)'"  // 4: TargetProperty
            + @"(?:.+)$";

        /// <summary>
        /// Partial writes are dropped, so only whole lines passed to WriteLine produce exceptions.
        /// </summary>
        public override void Write(string s)
        {
        }

        public override void WriteLine(string message)
        {
            var ex = new BindingErrorException(message);

            // There is no way to get this info from the exception, so we regex it from the message.
            var match = Regex.Match(message, BindingErrorPattern);
            if (match.Success)
            {
                // Group numbers follow the order in which the groups appear in the pattern, and
                // the pattern captures the property before the object, so group 2 is read here and
                // group 1 on the next line.
                ex.SourceObject = match.Groups[2].ToString();
                ex.SourceProperty = match.Groups[1].ToString();
                ex.TargetElement = match.Groups[3].ToString();
                ex.TargetProperty = match.Groups[4].ToString();
            }

            // Thrown whether or not the pattern matched, so every WriteLine call raises; without a
            // match only the message is set.
            throw ex;
        }
    }
}
