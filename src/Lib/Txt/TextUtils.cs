using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lib.Txt
{
    public static class TextUtils
    {
        /// <summary>
        /// inputLine must not be null; an empty line gives an empty list. A separator is put in
        /// front of the line, so i sits on a separator before each field, which Trim strips.
        /// </summary>
        public static List<string> SplitCsvLine(string inputLine, char separator)
        {
            int i = 0;
            var output = new List<string>();

            Debug.Log("Line: " + inputLine);

            if (inputLine.Length > 0)
                inputLine = separator + inputLine;

            while (i < inputLine.Length)
            {
                // Check to see if the character after the current character position is a
                // quotation mark character, this signifies that we should start a new string
                // and store all following characters in it until we hit a closing quote followed by the separator
                if (i + 1 < inputLine.Length && inputLine[i + 1] == '"')
                {
                    // Without a closing marker, the field ends before the last character: a,"b"
                    // gives a, b.
                    int tempIndex = inputLine.IndexOf("\"" + separator, i + 2);

                    if (tempIndex == -1)
                        tempIndex = inputLine.Length - 1;

                    output.Add(inputLine.Substring(i + 2, tempIndex - (i + 2)));
                    i = tempIndex + 1;
                    continue;
                }
                else
                {
                    int tempIndex = inputLine.IndexOf(separator, i + 1);

                    if (tempIndex == -1)
                    {
                        output.Add(inputLine.Substring(i).Trim(separator));
                        break;
                    }

                    // With ',', a,"b,c",d gives a | b,c | d. Two adjacent separators give an empty
                    // field.
                    output.Add(inputLine.Substring(i, tempIndex - i).Trim(separator));
                    i = tempIndex;
                }
            }

            return output;
        }
    }
}
