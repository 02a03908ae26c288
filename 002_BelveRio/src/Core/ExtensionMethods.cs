/*
 * Provides two string helpers: a copy that keeps null as null, and an ordinal, case-insensitive
 * comparison that can be called as an extension method.
 */
using System;

namespace BelveRio.Core
{
    public static class ExtensionMethods
    {
        public static string CopyString(string text)
        {
            return text == null ? null : new string(text.ToCharArray());
        }

        /// <summary>
        /// Case-insensitive equality; safe on a null string.
        /// </summary>
        public static bool SameAs(this string text, string other)
        {
            return string.Equals(text, other, StringComparison.OrdinalIgnoreCase);
        }
    }
}
