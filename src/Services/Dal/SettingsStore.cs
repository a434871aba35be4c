using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;

namespace LANDETRO.WebMonitor.UI.Services.Dal
{
    /// <summary>
    /// Plain settings objects, each stored XML-serialized under its name in the Settings table;
    /// also the XML form of the definitions kept in the other tables' Data column.
    /// </summary>
    public static class SettingsStore
    {
        /// <summary>
        /// The stored object, or a new one with its defaults when none is stored.
        /// </summary>
        public static T Get<T>(string name) where T : new()
        {
            var xml = Database.Query("SELECT Value FROM Settings WHERE Name = @p0", r => r.GetString(0), name).FirstOrDefault();
            return xml == null ? new T() : FromXml<T>(xml);
        }

        /// <summary>
        /// Stores the object under the name, replacing what was there.
        /// </summary>
        public static void Set<T>(string name, T value)
        {
            Database.Execute("INSERT OR REPLACE INTO Settings (Name, Value) VALUES (@p0, @p1)", name, ToXml(value));
        }

        public static string ToXml<T>(T value)
        {
            using (var writer = new StringWriter())
            {
                using (var xml = XmlWriter.Create(writer))
                {
                    new DataContractSerializer(typeof(T)).WriteObject(xml, value);
                }
                return writer.ToString();
            }
        }

        public static T FromXml<T>(string xml)
        {
            using (var reader = XmlReader.Create(new StringReader(xml)))
            {
                return (T)new DataContractSerializer(typeof(T)).ReadObject(reader);
            }
        }
    }
}
