/*
 * Reads the shipped XML catalog with DataContractSerializer and checks it. Every format needs a
 * lower-case dotted extension and a name. Each listed device needs its own file and images, and
 * its models may support only formats that belong to the catalog while leaving FormatManager at
 * least one format to offer.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml;
using Sytemex.Converter.UI.Model;
using Xunit;

namespace Sytemex.Converter.Tests
{
    /// <summary>
    /// The format and device catalog that ships beside the exe, read as FormatManager and
    /// DeviceManager read it.
    /// </summary>
    public class CatalogTests
    {
        /// <summary>
        /// Found by walking up from the test output folder until src/Formats/Format.xml appears.
        /// </summary>
        private static readonly string Source = FindSource();

        private static string FindSource()
        {
            var folder = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(folder.FullName, "src", "Formats", "Format.xml")))
                folder = folder.Parent;
            return Path.Combine(folder.FullName, "src");
        }

        /// <summary>
        /// Path parts are joined under Source, so Read&lt;DeviceInfo&gt;("Devices", name + ".xml")
        /// reads src/Devices/name.xml.
        /// </summary>
        private static T Read<T>(params string[] path)
        {
            using (var reader = XmlReader.Create(Path.Combine(Source, Path.Combine(path))))
                return (T)new DataContractSerializer(typeof(T)).ReadObject(reader);
        }

        [Fact]
        public void EveryModelGetsFormatsOfTheCatalog()
        {
            var format = Read<Format>("Formats", "Format.xml");
            Assert.NotEmpty(format.Formats);
            Assert.All(format.Formats, x => Assert.Matches(@"^\.[a-z0-9]+$", x.Extension));
            Assert.All(format.Formats, x => Assert.False(string.IsNullOrEmpty(x.Name)));
            var names = format.Formats.Select(x => x.Name).ToArray();

            // FormatManager reads the same file; here it is handed the one read above.
            typeof(FormatManager).GetField("_format", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, format);

            string[] devices = Read<string[]>("Devices", "Devices.xml");
            // The catalog is expected to list exactly six devices, each with a same-named XML file
            // and image folder.
            Assert.Equal(6, devices.Length);
            foreach (string device in devices)
            {
                var info = Read<DeviceInfo>("Devices", device + ".xml");
                Assert.Equal(device, info.DeviceName);
                Assert.True(File.Exists(Path.Combine(Source, "Devices", device, "button_device.png")));
                Assert.NotEmpty(info.Items);
                foreach (var itemInfo in info.Items)
                {
                    Assert.True(File.Exists(Path.Combine(Source, "Devices", device, itemInfo.ImageName + ".png")));
                    var item = new DeviceItem(itemInfo, null);
                    Assert.All(item.SupportedFormats, x => Assert.Contains(x, names));

                    // The model is selected on the shared DeviceManager before FormatManager is
                    // asked for the formats it offers.
                    DeviceManager.Instance.SelectedDeviceItem = item;
                    Assert.NotEmpty(FormatManager.Instance.GetFormatsBySelectedDevice());
                }
            }
            // Clears the shared selection so that later tests do not start with a model chosen.
            DeviceManager.Instance.SelectedDeviceItem = null;
        }
    }
}
