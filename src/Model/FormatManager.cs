/*
 * Keeps one shared list of e-book formats, read from an XML file beside the executable through
 * DataContractSerializer the first time the Format property is read, and offers it whole or
 * filtered by the device selected in DeviceManager. A failed load is logged and replaced by a
 * default-constructed Format, so the application keeps running. Setting the selected format raises
 * one of two change notifications, depending on whether a device item is selected.
 */
using System.Linq;
using Sytemex.Converter.UI.Utils;
using System;
using System.Runtime.Serialization;
using System.Xml;

namespace Sytemex.Converter.UI.Model
{
    public class FormatManager : ViewModel.ViewModelBase
    {
        #region Private Fields
        /// <summary>
        /// Created on the first read of Instance; the public constructor still lets other code
        /// build separate instances.
        /// </summary>
        static FormatManager _instance;
        /// <summary>
        /// Static, so every instance shares one list, loaded on the first read of Format.
        /// </summary>
        static Format _format;
        FormatInfo _formatInfo;
        #endregion

        #region Public Properties
        public static FormatManager Instance
        {
            get
            {
                if (_instance == null) 
                {
                    _instance = new FormatManager();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Gets the list of formats
        /// </summary>
        public Format Format
        {
            get
            {
                if (_format == null) 
                {
                    // If the "as" cast in Load yields null, the next read of Format tries the load
                    // again.
                    _format = Load();
                }
                return _format;
            }
        }

        public static bool IsValidExtension(string extension)
        {
            // Plain string equality, so the match is exact and case-sensitive: against a list
            // ".epub;.pdf", ".pdf" matches but ".PDF" does not.
            return Helpers.EbookExtensions.Split(';').Contains(extension);
        }

        private static Format Load()
        {
            Format result = null;
            try
            {
                var path = AppDomain.CurrentDomain.BaseDirectory + "\\Formats\\Format.xml";
                var formatSerializer = new DataContractSerializer(typeof(Format));
                using (XmlReader reader = XmlReader.Create(path))
                {
                    result = formatSerializer.ReadObject(reader) as Format;
                }
            }
            catch(Exception ex)
            {
                // A default Format is returned instead of null, so callers of Format get an object
                // even when the file is missing or malformed.
                Logger.WriteError("Format::Load", "Error loading format list. Exception: " + ex.Message);
                result = new Format();            
            }
            return result;
        }

        /// <summary>
        /// Gets or sets the current format which is currently selected in the UI
        /// </summary>
        public FormatInfo SelectedFormatItem
        {
            get
            {
                return this._formatInfo;
            }

            set
            {
                this._formatInfo = value;
                // Which notification is raised depends on whether a device item is selected at the
                // moment of the change.
                if (!DeviceManager.Instance.IsSelectedDeviceItem)
                    this.OnPropertyChanged("IsSelectedFormat");
                else
                    this.OnPropertyChanged("IsSelectedFormatItem");
            }
        }

        public FormatInfo[] GetFormatsBySelectedDevice()
        {
            if (DeviceManager.Instance.SelectedDeviceItem == null)
                return this.Format.Formats;
            // Format names are upper-cased before lookup, so the device's SupportedFormats must
            // hold upper-case names: "epub" matches only an entry "EPUB".
            return this.Format.Formats.Where(x => DeviceManager.Instance.SelectedDeviceItem.SupportedFormats.Contains(x.Name.ToUpper())).ToArray();
        }
        public FormatInfo[] GetAllFormats()
        {
            return this.Format.Formats;
        }

        internal static string GetFormatsFilter()
        {
            // Uses the "description|patterns" form of a file-dialog filter, with the patterns
            // separated by semicolons.
            return "E-book files|*.CBZ;*.CBR;*.CBC;*.CHM;*.EPUB;*.FB2;*.HTML;*.HTMLZ;*.LIT;*.LRF;*.MOBI;*.ODT;*.PDF;*.PRC;*.PDB;*.PML;*.RB;*.RTF;*.SNB;*.TCR;*.TXT;*.TXTZ";
        }

        public void ClearSelection()
        {
            // Unchecks every checked format in the shared list, the same list whatever instance
            // calls it.
            foreach (var x in Instance.GetAllFormats().Where(x => x.IsChecked))
            {
                x.IsChecked = false;
            }
        }

        public FormatInfo CurrentFormat { get; set; }
        #endregion

        public FormatManager()
        {
        }
    }
}
