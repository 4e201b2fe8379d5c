/*
 * Serializable image and title record, with a helper that strips numeric HTML character references
 * from text.
 */
using System;

namespace OBTAVEL.ADS.TargetAd
{
    [Serializable]
    public sealed class FTPAppContent
    {
        public string image;
        public string title;

        /// <summary>
        /// Удаляет из строки закодированные через html кавычки типа &#39
        /// </summary>
        public static string UnencodeHtml(string str)
        {
            // Each reference is removed whole rather than decoded; for example, It&#39;s becomes
            // Its. The search restarts at the same position because removal shifts the text, and
            // an "&#" with no later ";" ends the loop.
            var start = 0;
            start = str.IndexOf("&#", start);
            while (start > -1)
            {
                var end = str.IndexOf(";", start);
                if (end < 0) break;
                var count = end - start + 1;
                str = str.Remove(start, count);
                start = str.IndexOf("&#", start);
            }

            return str;
        }
    }
}
