using System;
using System.Collections.Generic;

namespace MELMETIX.Corelib
{
	public class CommandLineParameters
	{
		protected bool ignoreCase;
		protected Dictionary<char, string> parameters = new Dictionary<char, string>();

		/// <summary>
		/// Constructor
		/// </summary>
		public CommandLineParameters(string[] Args, bool IgnoreCase)
		{
			ignoreCase = IgnoreCase;

			// Get parameters        
			foreach (string Arg in Args)
			{
				// Arguments without a leading dash or slash are ignored.
				if (Arg.Length > 1 && (Arg.StartsWith("-") || Arg.StartsWith("/")))
				{
					if (ignoreCase)
					{
						// A switch is its first character after the prefix, and the rest is its
						// value, so /fC:\x gives f with C:\x. A repeated switch keeps its last
						// value, and a bare - or / is skipped.
						parameters[Arg.Substring(1, 1).ToLower()[0]] = Arg.Substring(2);
					}
					else
					{
						parameters[Arg.Substring(1, 1)[0]] = Arg.Substring(2);
					}
				}
			}
		}

		/// <summary>
		/// Constructor defaulting to case-insensitive parameters
		/// </summary>
		public CommandLineParameters(string[] Args)
			: this(Args, true)
		{
		}

		/// <summary>
		/// Returns true if the specified parameter was provided
		/// </summary>
		public bool Exists(char Parameter)
		{
			if (ignoreCase)
			{
				return parameters.ContainsKey(Parameter.ToString().ToLower()[0]);
			}
			else
			{
				return parameters.ContainsKey(Parameter);
			}
		}

		/// <summary>
		/// Returns true if the specified parameter was provided and wasn't empty
		/// </summary>
		public bool ExistsNotEmpty(char Parameter)
		{
			// A missing switch also counts as empty, since Value returns an empty string.
			return Value(Parameter) != "";
		}

		/// <summary>
		/// Retrieves the value of the specified parameter
		/// </summary>
		public string Value(char Parameter)
		{
			string Retval = "";

			if (Exists(Parameter))
			{
				if (ignoreCase)
				{
					// Keys were stored lower-cased, so the lookup lowers the requested switch too.
					Retval = parameters[Parameter.ToString().ToLower()[0]];
				}
				else
				{
					Retval = parameters[Parameter];
				}
			}

			return Retval;
		}
	}
}
