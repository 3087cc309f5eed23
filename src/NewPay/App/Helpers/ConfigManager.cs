/*
 * Finds NewPay.config in the folder of the assembly that holds ConfigManager and deserializes its
 * XML into a NewPayConfig. Nothing here catches, so a missing file or bad XML throws to the
 * caller.
 */
using System.IO;
using System.Xml.Serialization;

namespace Plugin.NewPay.App.Helpers
{
    public class NewPayConfig
    {
        public string UserToken { get; set; }
    }

    public static class ConfigManager
    {
        public static NewPayConfig NewPayConfigLoad()
        {
            var path = Path.Combine(Path.GetDirectoryName(typeof(ConfigManager).Assembly.Location),
                "NewPay.config");
            using (var stream = File.OpenRead(path))
            {
                return (NewPayConfig)new XmlSerializer(typeof(NewPayConfig)).Deserialize(stream);
            }
        }
    }
}
