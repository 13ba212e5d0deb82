using System.Collections.Generic;

namespace SimpleShareWPF
{
    /// <summary>
    /// Texts of the About box, looked up by key. A key without a text is returned as it is.
    /// </summary>
    public class Language
    {
        private static Language instance;

        private readonly Dictionary<string, string> strings = new Dictionary<string, string>
        {
            { "about_title", "About TinyTake by FenroDor" },
            { "about_license", "Copyright (C) 2007 Jane Doe, John Roe" },
            { "error", "Error" },
            { "error_openlink", "The link could not be opened." }
        };

        public static Language GetInstance()
        {
            return instance ?? (instance = new Language());
        }

        public string GetString(string key)
        {
            string text;
            return strings.TryGetValue(key, out text) ? text : key;
        }
    }
}
