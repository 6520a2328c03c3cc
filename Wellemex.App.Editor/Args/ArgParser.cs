using System.Collections.Generic;
using System.Linq;

namespace Wellemex.App.Editor.Args
{
	/// <summary>
	/// Reads a command line against an option table: "-flag value" and "--option value" set the
	/// option, everything else is a positional argument (an input file).
	/// </summary>
	public static class ArgParser
	{
		/// <summary>
		/// Sets Defined, Value and Values on the options given and returns the positional arguments.
		/// </summary>
		public static string[] Parse(string[] args, IList<CliOption> options)
		{
			var positional = new List<string>();

			for (int i = 0; i < args.Length; i++)
			{
				var arg = args[i];
				var option = Find(arg, options);

				if (option == null)
				{
					if (arg.StartsWith("-") && arg.Length > 1)
						throw new UnknownOptionException($"Unknown option: {arg}");
					positional.Add(arg);
					continue;
				}

				option.Defined = true;
				if (!option.RequiresValue) continue;

				if (i + 1 >= args.Length || Find(args[i + 1], options) != null)
					throw new UndefinedOptionValueException($"Option {arg} needs a value");

				option.Value = args[++i];
				if (option.MultipleValues) option.Values.Add(option.Value);
			}

			var missing = options.FirstOrDefault(o => !o.Optional && !o.Defined);
			if (missing != null)
				throw new MissingRequiredOptionException($"Option --{missing.Option} is required");

			return positional.ToArray();
		}

		private static CliOption Find(string arg, IList<CliOption> options)
		{
			if (arg.StartsWith("--"))
				return options.FirstOrDefault(o => o.Option == arg.Substring(2));
			if (arg.StartsWith("-"))
				return options.FirstOrDefault(o => o.Flag == arg.Substring(1));
			return null;
		}
	}
}
