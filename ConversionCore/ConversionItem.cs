using System;
using System.IO;

namespace Sytemex.EbookConverter.ConversionCore
{
    /// <summary>
    /// One book to convert: the input file and the extension of the output, with its dot.
    /// </summary>
    public class ConversionItem
    {
        public ConversionItem(Guid id, string fullName, string extension)
        {
            ID = id;
            FullName = fullName;
            Extension = extension;
        }

        public Guid ID { get; private set; }

        public string FullName { get; private set; }

        public string Extension { get; private set; }

        /// <summary>
        /// The input's path with the item's extension.
        /// </summary>
        public string OutputName
        {
            get { return Path.ChangeExtension(FullName, Extension); }
        }
    }

    /// <summary>
    /// What the converter reports of one item: its progress, its output or why it failed.
    /// </summary>
    public class ConversionEventArgs : EventArgs
    {
        public ConversionEventArgs(Guid id, int percent, string result, string message)
        {
            ID = id;
            Percent = percent;
            Result = result;
            Message = message;
        }

        public Guid ID { get; private set; }

        public int Percent { get; private set; }

        public string Result { get; private set; }

        public string Message { get; private set; }
    }
}
