/*
 * Splits a command-line style string into words at spaces and commas, keeps quoted text together,
 * and drops everything from a comment character outside quotes onward.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace RENBEBEX.Tools
{
    public static class CommandLineParser
    {
        public static string[] SplitCommandLineArgument(string argumentString, string CommentChars)
        {
            return SplitCommandLineArgument(argumentString, CommentChars, false);
        }

        public static string[] SplitCommandLineArgument(string argumentString, string CommentChars, bool preserveQuotes)
        {
            // this replace needed as while in notepad carriage return could be added !
            argumentString = argumentString.Replace("\r", " ").Replace("\n", " ");
            // Line breaks have become spaces, so every '\n' left is one this loop writes as a word
            // separator.
            StringBuilder modString = new StringBuilder(argumentString);
            bool insideQuotes = false;
            const string delimiters = " ,";
            int pos;
            for (pos = 0; pos < modString.Length; pos++)
            {
                // Each double quote flips the state, so an unmatched quote keeps the rest of the
                // string together as one word.
                if (modString[pos] == '\"') insideQuotes = !insideQuotes;

                if (delimiters.Contains(modString[pos]) && !insideQuotes)
                {
                    modString[pos] = '\n';
                }
                if (CommentChars.Contains(modString[pos]) && !insideQuotes)
                {
                    // Removing the rest brings pos to the end, so the loop stops. With ';' as
                    // comment character, a, "b c" ;x becomes the words a and b c.
                    modString.Remove(pos, modString.Length - pos);
                }
            }
            // RemoveEmptyEntries drops the empty words that adjacent separators such as ", "
            // leave.
            string[] words = modString.ToString().Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < words.Length; ++i)
            {
                if(preserveQuotes)
                {
                    words[i] = words[i].Trim();
                }
                else
                {
                    words[i] = RemoveMatchingQuotes(words[i]);
                }
            }
            return (words);
        }

        /// <summary>
        /// Removes the outermost pair of quotes again and again until at most one is left: x"a"b"c"
        /// gives xabc, while "a"b" keeps one quote and gives a"b.
        /// </summary>
        public static string RemoveMatchingQuotes(string stringToTrim)
        {
            int firstQuoteIndex = stringToTrim.IndexOf('"');
            int lastQuoteIndex = stringToTrim.LastIndexOf('"');
            while (firstQuoteIndex != lastQuoteIndex)
            {
                stringToTrim = stringToTrim.Remove(firstQuoteIndex, 1);
                // Removing the first quote shifted the last one left by one place, hence the - 1.
                stringToTrim = stringToTrim.Remove(lastQuoteIndex - 1, 1);
                firstQuoteIndex = stringToTrim.IndexOf('"');
                lastQuoteIndex = stringToTrim.LastIndexOf('"');
            }
            return (stringToTrim);
        }
    }
}
