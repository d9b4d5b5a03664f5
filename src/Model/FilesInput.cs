using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using Sytemex.Converter.UI.Utils;
using System.Threading;
using Sytemex.Converter.UI.ViewModel;

namespace Sytemex.Converter.UI.Model
{
    /// <summary>
    /// Implements the method of selection and processing of input files.
    /// </summary>
    public static class FilesInput
    {
        private static System.Threading.Thread _thread;
        private static System.Windows.Forms.Timer _timer = new System.Windows.Forms.Timer();

        private static List<FileForConvert> _inputResult = new List<FileForConvert>();
        private static int _lastCount = 0;

        #region Add input files by dialog and adding animation
        
        /// <summary>
        /// The sender is always null. Subscribers receive a started event, one event per processed
        /// file, then a finished event.
        /// </summary>
        public static event EventHandler<AddingFilesEventArgs> OnProcessedFile;

        /// <summary>
        /// Включить и отключить остановку процесса добавления файлов
        /// </summary>
        public static bool Stop { get; set; }

        /// <summary>
        /// Errors are logged, not rethrown. A cancelled dialog yields an empty array, which still
        /// raises the started and finished events with a count of 0.
        /// </summary>
        internal static void AddFilesByDialog()
        {
            try
            {
                string[] fileNames = GetSelectedFilesByDialog();
                AddFiles(fileNames);
                return;
            }
            catch (Exception er)
            {
                Logger.WriteError("AddFilesByDialog()", "Error forming file list: ", er);
                return;
            }
        }

        /// <summary>
        /// A null argument throws inside the try, so it is only logged and no event is raised.
        /// </summary>
        internal static void AddFiles(string[] fileNames)
        {
            try
            {
                if (fileNames == null) throw new ArgumentNullException("fileNames");
                

                // States that added files handling is started
                StartAdding(fileNames.Length);
                // Lets the UI handle the started event before the files are processed on this
                // thread.
                AppVM.DoEvents();

                // Process all selected files                
                foreach (var file in fileNames)
                {
                    // Once Stop is set, the remaining files are skipped but the loop runs to the
                    // end so FinishedAdding is still raised.
                    if (Stop) continue;
                    // A file that fails is logged and left out; the others are still added.
                    try
                    {
                        ProcessInputFile(file);
                    }
                    catch (Exception er)
                    {
                        Logger.WriteError("AddFiles()", "Error adding file " + file + ": ", er);
                    }
                }

                // States that aded files handling is finished
                FinishedAdding();
            }
            catch (Exception er)
            {
                // An exception outside the files, such as a null list, raises no finished event.
                Logger.WriteError("AddFiles()", "Error forming file list: ", er);
                return;
            }
        }

        /// <summary>
        /// Open windows for selecting input files and gets files pathes
        /// </summary>
        /// <returns>Selected in window files pathes</returns>
        private static string[] GetSelectedFilesByDialog()
        {
            var ofd = new Microsoft.Win32.OpenFileDialog();            
            ofd.Multiselect = true;
            ofd.Filter = FormatManager.GetFormatsFilter();
           
            // ShowDialog returns a nullable bool. Null or false gives an empty array.
            var result = ofd.ShowDialog();
            if (result != null)
            {                
                if (result.GetValueOrDefault() && (ofd.FileNames != null))
                {
                    return ofd.FileNames;
                }
            }

            return new string[0];
        }

        private static void StartAdding(int filesCount)
        {
            // Discards results of any earlier batch.
            _inputResult.Clear();

            if(OnProcessedFile != null)
                OnProcessedFile.Invoke(null, new StartedAddingFilesEventArgs(filesCount));            
        }

        private static void FinishedAdding()
        {
            // Subscribers get an array copy taken before the list is cleared, plus whether the
            // batch was stopped.
            if (OnProcessedFile != null)
                OnProcessedFile.Invoke(null, new FinishedAddingFilesEventArgs(_inputResult.ToArray(), Stop)); 
           
            // Stop is reset so the next batch starts fresh.
            Stop = false;
            _inputResult.Clear();            
        }

        #endregion // Add input files by dialog

        #region Process input file

        private static void ProcessInputFile(string fileName)
        {
           
            // Missing paths are skipped silently. They raise no event and are not counted in the
            // results.
            if (!File.Exists(fileName))
                return;

            var fileForConvert = new FileForConvert(new FileInfo(fileName));
            fileForConvert.ImageBook = PDFConvert.Convert(fileName);
            // Notify that file is done processing and send this file to subscribers
            if (OnProcessedFile != null)
            {
                OnProcessedFile.Invoke(null, new AddingCurrentFileEventArgs(fileForConvert)); 
            }

            _inputResult.Add(fileForConvert);
        }
        #endregion
    }
}
