namespace MELMETIX.Corelib
{
	public class StringEx
	{
		/// <summary>
		/// Quotes a string, doubling any occurrence of the quote character
		/// </summary>
		public static string Quote(string S, char Quote)
		{
			string Retval = "";

			foreach(char C in S)
			{
				// Each quote is doubled, so a'b with quote ' becomes 'a''b'.
				if (C == Quote)
					Retval = Retval + Quote + Quote;
				else
					Retval = Retval + C;
			}
			
			return Quote + Retval + Quote;
		}
	}
}
