/*
 * Holds one command-line option: its flag, long name, value or values, and whether it was defined.
 * The static ToString methods turn a set of options back into an argument string. ValueAsInt and
 * ValueAsDouble read the single value as a number.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Wellemex.App.Editor
{
	public class CliOption
	{
		public bool Optional = true;
		public bool RequiresValue = true;
		public bool MultipleValues = false;
		public string Flag;
		public string Option;
		public string Value;
		public List<string> Values;
		public bool Defined = false;

		public CliOption(string flag, string option, bool requiresValue = true, bool optional = true, bool multipleValues = false)
		{
			// A null flag or option already fails here at Trim. An empty or whitespace-only one
			// fails at the check below.
			flag = flag.Trim();
			option = option.Trim();

			if(string.IsNullOrEmpty(flag) || string.IsNullOrEmpty(option))
			{
				throw new NullReferenceException("flag and option can't be null");
			}

			Flag = flag;
			Option = option;
			RequiresValue = requiresValue;
			Value = null;
			MultipleValues = multipleValues;

			// Values exists only for multi-value options and stays null otherwise.
			if(multipleValues)
			{
				Values = new List<string>();
			}

			Optional = optional;
		}

		public bool ValueAsInt(out int v)
		{
			v = 0;
			if (string.IsNullOrEmpty(Value)) return false;

			// Apostrophes are stripped first, so "1'000" parses as 1000. Parsing uses the current
			// culture.
			return int.TryParse(Value.Replace("'", ""), out v);
		}

		public bool ValueAsDouble(out double v)
		{
			v = 0;
			if (string.IsNullOrEmpty(Value)) return false;

			// Invariant culture with NumberStyles.Float, so "1'234.5" becomes 1234.5 whatever the
			// machine's locale.
			return double.TryParse(Value.Replace("'", ""), NumberStyles.Float, CultureInfo.InvariantCulture, out v);
		}

		public static string ToString(params CliOption[] options)
		{
			return ToString((IEnumerable<CliOption>)options);
		}

		public static string ToString(IEnumerable<CliOption> options)
		{
			var output = from option in options
						 select GetOutputForOption(option);

			return string.Join(" ", output).Trim();
		}

		/// <summary>
		/// Undefined options yield an empty string. A multi-value option named layer with values a
		/// and b gives "--layer a --layer b". A single-value option with a null Value gives just
		/// "--layer".
		/// </summary>
		private static string GetOutputForOption(CliOption option)
		{
			var output = string.Empty;

			if (option.Defined)
			{
				output += $"--{option.Option}";

				if (option.MultipleValues)
				{
					output += " " + string.Join($" --{option.Option} ", option.Values);
				}
				else if (option.Value != null)
				{
					output += $" {option.Value}";
				}
			}

			return output;
		}
	}

	public class UnknownOptionException : Exception
	{
		public UnknownOptionException(string msg) : base(msg) { }
	}

	public class UndefinedOptionValueException : Exception
	{
		public UndefinedOptionValueException(string msg) : base(msg) { }
	}

	public class MissingRequiredOptionException : Exception
	{
		public MissingRequiredOptionException(string msg) : base(msg) { }
	}
}
