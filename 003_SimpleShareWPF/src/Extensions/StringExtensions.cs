/*
 * Case-insensitive substring test built on IndexOf, using an invariant-culture comparison unless
 * told otherwise; an empty value matches any text.
 */
using System;

namespace SimpleShareWPF.Extensions
{
    public static class StringExtensions
    {


        public static bool CaseInsensitiveContains(this string text, string value,
StringComparison stringComparison = StringComparison.InvariantCultureIgnoreCase)
        {
            return text.IndexOf(value, stringComparison) >= 0;
        }
    }
}
