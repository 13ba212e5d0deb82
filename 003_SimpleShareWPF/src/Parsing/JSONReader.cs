using System;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;

[assembly: InternalsVisibleTo("SimpleShare.Tests")]

namespace SimpleShareWPF.Parsing
{
    /// <summary>
    /// Reads a server answer into one of the response classes.
    /// </summary>
    public static class JSONReader
    {
        /// <summary>
        /// Returns null when the answer is not JSON, does not fit T, or has none of T's top-level
        /// names (an error answer where a success was expected), so callers then read it as
        /// ErrorResponse.
        /// </summary>
        public static T ConvertJSONToObject<T>(string json) where T : class
        {
            try
            {
                JObject answer = JObject.Parse(json);
                string[] names = typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance).Select(x => x.Name).ToArray();
                if (!answer.Properties().Any(x => names.Contains(x.Name, StringComparer.OrdinalIgnoreCase)))
                {
                    return null;
                }
                return answer.ToObject<T>();
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
