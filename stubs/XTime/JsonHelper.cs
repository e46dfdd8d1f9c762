// Stands in for the maker's JSON helper (QuaviNia.XTime.Helper.JsonHelper), which is not published.
using Newtonsoft.Json;

namespace QuaviNia.XTime.Helper
{
    /// <summary>
    /// JSON text to and from objects (Newtonsoft).
    /// </summary>
    public static class JsonHelper
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore
        };

        /// <summary>
        /// The object as JSON; reference loops are left out rather than failing.
        /// </summary>
        public static string SerializeObject(object value)
        {
            return JsonConvert.SerializeObject(value, Settings);
        }

        /// <summary>
        /// The object in <paramref name="json"/>; default for null, empty or blank text.
        /// </summary>
        public static T Deserialize<T>(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                return default;
            }

            return JsonConvert.DeserializeObject<T>(json, Settings);
        }
    }
}
