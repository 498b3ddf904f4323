/*
 * Splits the first word or double-quoted phrase off a command string and hands back the rest
 * through the ref argument.
 */
using System;
using System.Text.RegularExpressions;

namespace Lobster.FolderBrowser.Commands
{
    public class Utils
    {
        public static String ExtractParameterSegment(ref String command)
        {
            command = command.Trim();
            // The lazy match stops at the first closing quote. With an unterminated quote, the
            // match falls back to the non-space run, so "\"abc def" yields "\"abc" with its quote
            // kept.
            var m = Regex.Match(command, @"\A("".*?""|\S+)");
            String result = command.Substring(0, m.Length);
            String rest   = command.Substring(m.Length);

            if (result.Length > 2 && result[0] == '"' && result[result.Length - 1] == '"')
            {
                result = result.Substring(1, result.Length - 2);
            }

            command = rest;
            return result.Trim();
        }
    }
}
