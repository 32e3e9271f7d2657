/*
 * Keeps one static list of blocked words loaded from newline-separated text and reports whether a
 * string contains any of them.
 */
using System.Collections.Generic;

namespace FilterWord
{
    /// <summary>
    /// 屏蔽词：每行一个词
    /// </summary>
    public static class FilterHandler
    {
        private static List<string> words = new List<string>();

        public static void LoadText(string text)
        {
            // Loading replaces the previous list. Each line is trimmed, so a trailing carriage
            // return is dropped, and blank lines are skipped.
            words.Clear();
            foreach (string line in text.Split('\n'))
            {
                string word = line.Trim();
                if (word.Length > 0)
                {
                    words.Add(word);
                }
            }
        }

        /// <summary>
        /// 含有屏蔽词时返回 true
        /// </summary>
        public static bool Filter(string text)
        {
            foreach (string word in words)
            {
                // Matching is a case-sensitive ordinal substring test that stops at the first hit.
                // With no words loaded, Filter returns false.
                if (text.Contains(word))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
