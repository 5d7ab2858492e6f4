/*
 * Removes characters of Unicode category Control or Format from a string, returning the input
 * untouched when none occur and a compacted copy otherwise.
 */
using System.Globalization;

namespace MELMETIX.SSIS.CustomTasks.DataReaderGoogleAnalytics
{
    public static class StringUnicodeReplacer
    {
        public static string RemoveInvalidUnicodeChars(this string input)
        {
            if (input == null) return null;
            for (int i = 0; i < input.Length; i++)
                if (!IsValidChar(input[i]))
                {
                    char[] charArray = input.ToCharArray();
                    int pos = i++;
                    for (; i < input.Length; i++)
                    {
                        char c = charArray[i];
                        if (IsValidChar(c)) charArray[pos++] = c;
                    }
                    return new string(charArray, 0, pos);
                }
            // Reached only when every char is valid, so no copy is made.
            return input;
        }

        private static bool IsValidChar(char c)
        {
            UnicodeCategory cat = char.GetUnicodeCategory(c);
            switch (cat)
            {
                case UnicodeCategory.Control:
                // Control and Format chars are dropped; every other category, symbols such as
                // a degree or copyright sign included, is kept.
                case UnicodeCategory.Format:
                    { return false; }
            }
            return true;
        }
    }
}
