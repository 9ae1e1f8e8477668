/*
 * Extension methods that recognise a string wrapped in matching single or double quotes and turn
 * its inner text back into plain text, where a doubled quote stands for one literal quote. Check a
 * value with isQuotedString before calling undoubleQuotedString, because the latter drops the
 * first and last characters without looking at them.
 */
using System;
using System.Linq;
using System.Text;

namespace Teradata.Net.Security.Mechanisms
{
    public static class QuotedStringMethods
    {
        public static bool isQuotedString(this string input)
        {
            // At least two characters are needed so that an opening and a closing quote can both
            // be present, so "''" counts as quoted.
            if (input.Length > 1)
            {
                if ((input.IndexOf("'", StringComparison.CurrentCultureIgnoreCase) == 0)
                    || input.IndexOf("\"", StringComparison.CurrentCultureIgnoreCase) == 0)
                {
                    string quoteString = char.ToString(input[0]);
                    // Only the last occurrence of the opening quote is tested, so 'ab' is quoted
                    // while 'ab'c is not.
                    if (input.LastIndexOf(quoteString, StringComparison.CurrentCultureIgnoreCase)
                        == input.Length - 1)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return false;
        }

        public static string undoubleQuotedString(this string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return null;
            }
            string quoteString = char.ToString(input[0]);
            string inputStripped = input.Substring(1, input.Length - 2);
            if (string.IsNullOrEmpty(inputStripped))
            {
                return null;
            }
            // Example: 'it''s' is stripped to it''s, split into it and s, and rejoined as it's.
            // Any quote left inside a piece throws.
            string[] doubleQuotedStrings = inputStripped.Split(new string[] { quoteString + quoteString }, StringSplitOptions.None);
            StringBuilder builder = new StringBuilder();
            int stringIndex = 0;

            foreach (string s in doubleQuotedStrings)
            {
                if (s.IndexOf(quoteString, StringComparison.CurrentCultureIgnoreCase) != -1)
                {
                    throw new InvalidOperationException("The malformed name was passed in from user.");
                }
                if (stringIndex > 0)
                {
                    builder.Append(quoteString);
                }
                builder.Append(s);
                stringIndex++;
            }
            return builder.ToString();
        }
    }
}
