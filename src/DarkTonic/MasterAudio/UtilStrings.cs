using System;

namespace DarkTonic.MasterAudio
{
    // ReSharper disable once CheckNamespace
    public static class UtilStrings
    {
        public static string TrimSpace(string untrimmed)
        {
            // Null and empty input both yield string.Empty, so callers never receive null back.
            if (string.IsNullOrEmpty(untrimmed))
            {
                return string.Empty;
            }

            return untrimmed.Trim();
        }

        /// <summary>
        /// This method will sanitize the string passed into it, by replacing xml reserved characters
        /// such as '\'', '"', '&amp;', '&lt;' and '&gt;' with their entities.
        /// </summary>
        /// <param name="source">The string you want to sanatize</param>
        /// <returns>A propert XML string</returns>
        public static string ReplaceUnsafeChars(string source)
        {
            // Ampersands must be replaced first; otherwise the "&" inside the entities added below
            // would be escaped again, e.g. "'" would end as "&amp;apos;".
            source = source.Replace("&", "&amp;");
            source = source.Replace("'", "&apos;");
            source = source.Replace("\"", "&quot;");
            source = source.Replace("<", "&lt;");
            source = source.Replace(">", "&gt;");

            return source;
        }
    }
}
