using System;
using System.Net.NetworkInformation;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MELMETIX.Corelib
{
  /// <summary>
  /// Turns commandline paramters into searchable parameters
  /// </summary>
  public class CommandLineParameters
  {
    protected bool ignoreCase;
    protected Dictionary<char, string> parameters = new Dictionary<char, string>();

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="Args"></param>
    /// <param name="IgnoreCase"></param>
    public CommandLineParameters(string[] Args, bool IgnoreCase)
    {
      ignoreCase = IgnoreCase;
      foreach (string Arg in Args)
        if (Arg.Length > 1 && (Arg.StartsWith("-") || Arg.StartsWith("/")))
        {
          // A repeated key keeps its last value; a bare "-" or "/" is skipped.
          if (ignoreCase)
            parameters[Arg.Substring(1, 1).ToLower()[0]] = Arg.Substring(2);
          else
            parameters[Arg.Substring(1, 1)[0]] = Arg.Substring(2);
        }
    }

    /// <summary>
    /// Constructor with IgnoreCase = true
    /// </summary>
    /// <param name="Args">args</param>
    public CommandLineParameters(string[] Args) : this(Args, true) { }

    /// <summary>
    /// Checks if a commandline parameter is present
    /// </summary>
    /// <param name="Parameter">character specifying the parameter, for example the I in /I </param>
    /// <returns>true if parameter is there else false</returns>
    public bool Exists(char Parameter)
    {
      if (ignoreCase)
        return parameters.ContainsKey(Parameter.ToString().ToLower()[0]);
      else
        return parameters.ContainsKey(Parameter);
    }

    /// <summary>
    /// Checks if a commandline switch contain a non-blank value
    /// </summary>
    /// <param name="Parameter"></param>
    /// <returns></returns>
    public bool ExistsNotEmpty(char Parameter)
    {
      // Absent switches also return "", so this is false both for missing and blank switches.
      return (Value(Parameter) != "");
    }

    /// <summary>
    /// returns the value of the given switch
    /// </summary>
    /// <param name="Parameter"></param>
    /// <returns></returns>
    public string Value(char Parameter)
    {
      string S = "";
      if (Exists(Parameter))
        if (ignoreCase)
          S = parameters[Parameter.ToString().ToLower()[0]];
        else
          S = parameters[Parameter];
      return S;
    }
  }
}
