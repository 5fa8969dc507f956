using Newtonsoft.Json;

namespace Core
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// The object written as JSON.
        /// </summary>
        public static string ToJson(this object value) => JsonConvert.SerializeObject(value);
    }
}
