using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;

using Sytemex.Converter.UI.Model;

namespace Sytemex.Converter.UI.Utils
{
    /// <summary>
    /// Turns items dropped on the window into paths of supported books, and reads file names from
    /// drag data.
    /// </summary>
    public static class Helpers
    {
        /// <summary>
        /// Gets files list from dragged items.
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public static string[] GetMultipleFilenameByDragEvent(DragEventArgs e)
        {
            // Returns null when the drag carries no file list, such as dragged text.
            return e.Data.GetData(DataFormats.FileDrop) as string[];
        }

        /// <summary>
        /// Gets first file list from dragged items.
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public static string GetSingleFilenameByDragEvent(DragEventArgs e)
        {
            // Only the first path is used; an empty or missing list gives an empty string, never
            // null.
            string[] data = GetMultipleFilenameByDragEvent(e);
            if (data != null && data.Length > 0)
            {
                return data[0];
            }
            return string.Empty;
        }

        /// <summary>
        /// Builds file list from dragged and folders items.
        /// </summary>
        /// <param name="dropItems"></param>
        /// <returns>file list</returns>
        public static string[] BuildFileListFromDrop(string[] dropItems)
        {
            // Loose files come first, in drop order, followed by each folder's books. A file found
            // twice is kept twice.
            List<string> list = new List<string>();

            // Throws when dropItems is null. A path that exists as neither file nor folder is
            // dropped silently.
            string[] files = IdentifyFiles(dropItems);
            string[] folders = IdentifyFolders(dropItems);

            list.AddRange(files);

            foreach (string folder in folders)
            {
                list.AddRange(GetBooksFromFolder(folder));
            }

            return list.ToArray();
        }

        /// <summary>
        /// Gets book file list from given folder
        /// </summary>
        /// <param name="folder">folder</param>
        /// <returns>file list</returns>
        private static string[] GetBooksFromFolder(string folder)
        {
            DirectoryInfo di = new DirectoryInfo(folder);

            // The patterns search every subfolder, one pass per extension, so a large tree is
            // walked 22 times.
            string[] extensions = EbookExtensions.Split(';');

            List<string> items = new List<string>();

            foreach (string extension in extensions)
            {
                // Files are grouped by extension, not by folder, in the order the extensions are
                // listed.
                // A three-letter pattern also finds longer extensions ("*.TXT" finds .TXTZ), so
                // only the exact extension is kept.
                items.AddRange(di.GetFiles("*." + extension, SearchOption.AllDirectories)
                    .Where(x => x.Extension.Equals("." + extension, StringComparison.OrdinalIgnoreCase))
                    .Select(x => x.FullName));
            }

            return items.ToArray();
        }

        /// <summary>
        /// Identify folders into dragged items.
        /// </summary>
        /// <param name="dropItems"></param>
        /// <returns>folder list</returns>
        private static string[] IdentifyFolders(string[] dropItems)
        {
            List<string> list = new List<string>();

            foreach (string item in dropItems)
            {
                if (Directory.Exists(item))
                {
                    list.Add(item);
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// Identify files into dragged items.
        /// </summary>
        /// <param name="dropItems"></param>
        /// <returns>files list</returns>
        private static string[] IdentifyFiles(string[] dropItems)
        {
            List<string> list = new List<string>();

            foreach (string item in dropItems)
            {
                if (File.Exists(item))
                {
                    // Takes the text after the last dot. A name with no dot gives the whole name,
                    // since LastIndexOf returns -1; "a.tar.epub" gives "epub".
                    string extension = item.Substring(item.LastIndexOf('.') + 1, item.Length - item.LastIndexOf('.') - 1);
                    // Dropped files are checked against FormatManager, while folders are checked
                    // against EbookExtensions below, so the two lists can differ.
                    if (FormatManager.IsValidExtension(extension.ToUpper()))
                    {
                        list.Add(item);
                    }
                }
            }

            return list.ToArray();
        }

        public static string EbookExtensions
        {
            get
            {
                // Semicolon separated, without dots or wildcards, because GetBooksFromFolder adds
                // "*." to each entry.
                return @"CBZ;CBR;CBC;CHM;EPUB;FB2;HTML;HTMLZ;LIT;LRF;MOBI;ODT;PDF;PRC;PDB;PML;RB;RTF;SNB;TCR;TXT;TXTZ";
            }
        }
    }
}
