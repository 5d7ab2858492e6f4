/*
 * Wraps a string in a quote character and doubles quotes inside it: a"b with '"' becomes "a""b".
 */
using System.Net.NetworkInformation;

namespace MELMETIX.Corelib
{
	public class StringEx
	{
    public static string Quote(string S, char Quote)
    {
      string T = "";
      foreach (char C in S)
        if (C == Quote)
          T = T + Quote + Quote;
        else
          T = T + C;
      return Quote + T + Quote;
    }

    
  }
}
