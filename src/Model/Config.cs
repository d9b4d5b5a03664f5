/*
 * Keeps one shared settings object, stored as XML in the local application data folder. The first
 * read of Instance, done under a lock, deserializes the file, or on any failure creates defaults
 * and saves them. Reload drops the cached object so the next Instance read loads the file again.
 * Save serializes the cached static instance unless needSave is false.
 */
using System;
using System.Xml.Serialization;
using Sytemex.Converter.UI.Utils;
using System.IO;

namespace Sytemex.Converter.UI.Model
{
    [Serializable]
    public class Config
    {
        private static Config instance;
        private static readonly object lockFlag = new object();

        public static bool ShouldWriteLog = false; // Bật/tắt ghi log file .log

        public string activeLanguage;
        public DateTime lastCheck = DateTime.MinValue;
        public bool CheckUpdates = true;
        /// <summary>
        /// As a public field this is serialized too, so a file holding false stops later saves from
        /// writing.
        /// </summary>
        public bool needSave = true;
        // lấy đường dẫn đến file cấu hình
        public static string getCfgFileName()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\SytemexBookConverter.cfg";
        }

        [XmlIgnore]
        public static Config Instance
        {
            get
            {
                lock (lockFlag)
                {
                    string file;
                    // The null check sits inside the lock so concurrent first reads load the file
                    // only once.
                    if (instance == null)
                    {
                        try
                        {
                            XmlSerializer xs = null;
                            file = getCfgFileName();
                            Logger.WriteInfo("Configuration file: " + file);
                            using (FileStream fs = File.OpenRead(file))
                            {
                                xs = new XmlSerializer(typeof(Config));

                                instance = (Config)xs.Deserialize(fs);
                            }
                        }
                        catch
                        {
                            // A missing, unreadable or malformed file all end here with default
                            // values.
                            instance = new Config();
                            instance.Save();
                        }
                    }
                }
                return instance;
            }
        }

        // Nạp lại cấu hình từ file
        public static void Reload()
        {
            instance = null;  // Force reload khi Instance được gọi lại
        }

        public void Save()
        {
            if (!needSave)
                return;
            string filename = getCfgFileName();
            try
            {
                // FileMode.Create overwrites any existing file; write errors are silently ignored
                // below.
                using (FileStream writer = new FileStream(filename, FileMode.Create))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(Config));
                    serializer.Serialize(writer, instance);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Excluded from the XML, so it always reads false after loading.
        /// </summary>
        [XmlIgnore]
        public bool HasChanged { get; set; }
    }

}
