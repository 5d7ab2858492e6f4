/*
 * Wraps a string in a quote character and doubles each embedded quote, so a'b with ' gives 'a''b'.
 */
namespace MELMETIX.Corelib
{
  public class StringEx 
  {
    static public string Quote ( string S , char Quote )
    {
      string Result = "";
      foreach (char C in S)
      {
        if (C == Quote)
        {
          Result += new string( Quote , 2 );
        } 
        else
        {
          Result += C;
        }
      }
      return Quote + Result + Quote;
    }
  }
}
