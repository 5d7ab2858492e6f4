using System;
using System.Collections.Generic;

namespace MELMETIX.Corelib
{
  /// <summary>
  /// Parses single-letter switches from command-line arguments into a letter-to-value map; lookups
  /// can fold case.
  /// </summary>
  public class CommandLineParameters 
  {
    protected bool ignoreCase = false;

    protected Dictionary<char , string> parameters = new Dictionary<char , string>( );

    public CommandLineParameters ( string[] Args , bool IgnoreCase ) 
    {
      ignoreCase = IgnoreCase;
      // all command line parameters must have a minus or slash with exactly ONE letter! A bare
      // minus or slash is skipped, and a repeated letter keeps its last value.
      foreach (string ParameterAssignment in Args)
      {
        if (ParameterAssignment.Length > 1 && (ParameterAssignment.StartsWith( "-" ) || ParameterAssignment.StartsWith( "/" )))
        {
          if (ignoreCase)
          {
            // Key is the letter after the prefix and the value is the rest. For example "-fC:\x"
            // gives 'f' → "C:\x", and "/V" gives 'v' → "". Lowercasing uses the current culture.
            parameters[ ParameterAssignment.Substring( 1 , 1 ).ToLower( )[0] ] = ParameterAssignment.Substring( 2 );
          }
          else
          {
            parameters[ ParameterAssignment.Substring( 1 , 1 )[0] ] = ParameterAssignment.Substring( 2 );
          }
        }
      }
    }

    /// <summary>
    /// Case is ignored by default.
    /// </summary>
    public CommandLineParameters( string[] Args) : this(Args , true)
    {
    }


    /// <summary>
    /// Checks wetheir parameter exists.
    /// </summary>
    /// <param name="Parameter">Single letter parameter. Must be equal alphabet. Maybe ignores case</param>
    /// <returns>Whether the parameter has exists or not</returns>
    public bool Exists ( char Parameter ) 
    {
      if (ignoreCase)
      {
        // Lowercases the lookup letter the same way the constructor lowercased the keys, so 'F'
        // finds 'f'.
        return parameters.ContainsKey( Parameter.ToString( ).ToLower( )[0] );
      }
      else
      {
        return parameters.ContainsKey( Parameter );
      }
    }


    /// <summary>
    /// Checks wetheir parameter exists and is not empty.
    /// </summary>
    /// <param name="Parameter">Single letter parameter. Must be equal alphabet. Maybe ignores case</param>
    /// <returns>Whether the parameter has exists, and not empty or not</returns>
    public bool ExistsNotEmpty ( char Parameter ) 
    {
      // A missing parameter and an empty one both give false, because Value returns "" for a
      // missing parameter.
      return ( Value( Parameter ) != "" );
    }


    /// <summary>
    /// Returns the value of parameter
    /// </summary>
    /// <param name="Parameter">Single letter parameter. Must be equal alphabet. Maybe ignores case</param>
    /// <returns>The key value</returns>
    public string Value ( char Parameter ) 
    {
      // A missing parameter gives "" and never throws.
      string Result = "";
      if (Exists( Parameter ))
      {
        if (ignoreCase)
        {
          Result = parameters[Parameter.ToString( ).ToLower( )[0]];
        } 
        else 
        {
          Result = parameters[Parameter];
        }
      }
      return Result;
    }
  }
}
