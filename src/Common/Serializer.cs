using Newtonsoft.Json;

namespace LANDETRO.WebMonitor.UI.Common.Serializer
{
    /// <summary>
    /// Copies of objects made by serializing them.
    /// </summary>
    public static class Serializer
    {
        /// <summary>
        /// A deep copy of the object, made through its JSON form.
        /// </summary>
        public static T Clone<T>(this T source)
        {
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(source));
        }
    }
}
