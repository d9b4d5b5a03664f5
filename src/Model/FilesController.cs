using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using Sytemex.Converter.UI.ViewModel;
using Sytemex.EbookConverter.ConversionCore;

namespace Sytemex.Converter.UI.Model
{
    /// <summary>
    /// Holds the list of books, adds to it what FilesInput processed, and converts it through
    /// EBookConverter. The converter's events are handed on to the UI thread.
    /// </summary>
    public class FilesController
    {
        private static FilesController _instance;
        private readonly ObservableCollection<FileForConvert> _files = new ObservableCollection<FileForConvert>();

        static FilesController()
        {
            FilesInput.OnProcessedFile += FilesInput_OnProcessedFile;
        }

        private FilesController()
        {
            var converter = EBookConverter.Instance;
            converter.ItemProgress += (sender, e) => OnFile(e.ID, file =>
            {
                file.IsConverting = true;
                file.PercentConverted = e.Percent;
            });
            converter.ItemDone += (sender, e) => OnFile(e.ID, file =>
            {
                file.IsConverted = true;
                file.FileInfoResultConvert = new FileInfo(e.Result);
                file.FormatResult = file.FileInfoResultConvert.Extension;
            });
            converter.ItemFailed += (sender, e) => OnFile(e.ID, file => file.SetError(e.Message));
            converter.ListFinished += (sender, e) => OnUiThread(() =>
            {
                IsConvertRunning = false;
                if (EndConverted != null)
                    EndConverted(this, EventArgs.Empty);
            });
        }

        public static FilesController Instance
        {
            get { return _instance ?? (_instance = new FilesController()); }
        }

        /// <summary>
        /// Height of the file list's work area, as the list was last sized.
        /// </summary>
        public static int HeightFileListWorkArea { get; set; }

        public ObservableCollection<FileForConvert> FileForConvertCollection
        {
            get { return _files; }
        }

        /// <summary>
        /// True from StartConvert until the list is finished or stopped.
        /// </summary>
        public bool IsConvertRunning { get; private set; }

        public event EventHandler<EventArgs> EndConverted;

        public event EventHandler OnJoined;

        #region Adding files

        public static void AddFilesByDialog(bool isFile)
        {
            FilesInput.AddFilesByDialog();
        }

        public static void AddFiles(bool isFile, string[] files)
        {
            FilesInput.AddFiles(files);
        }

        private static void FilesInput_OnProcessedFile(object sender, AddingFilesEventArgs e)
        {
            var finished = e as FinishedAddingFilesEventArgs;
            if (finished == null)
                return;

            var files = Instance._files;
            foreach (var file in finished.Files.Where(x => !files.Contains(x)))
            {
                files.Add(file);
            }

            if (files.Count > 0)
                AppVM.Instance.ShowFileListToConvert();
        }

        #endregion

        #region List

        public int GetCountFiles()
        {
            return _files.Count;
        }

        public void RemoveFile(FileForConvert file)
        {
            _files.Remove(file);
        }

        /// <summary>
        /// Puts the file at afterItem's place, or at the end when afterItem is null or not listed.
        /// </summary>
        public void InsertFile(FileForConvert file, FileForConvert afterItem)
        {
            int index = afterItem == null ? -1 : _files.IndexOf(afterItem);
            if (index < 0)
                _files.Add(file);
            else
                _files.Insert(index, file);
        }

        public void ClearCollection()
        {
            _files.Clear();
        }

        #endregion

        #region Converting

        public void StartConvert()
        {
            var converter = EBookConverter.Instance;
            foreach (var file in _files)
            {
                file.CleanError();
                file.IsConvertProcessStarted = true;
                converter.AddItem(file.ToConversionItem());
            }

            IsConvertRunning = true;
            converter.Start();
        }

        public void ConvertPause()
        {
            EBookConverter.Instance.Pause();
        }

        public void ConvertContinue()
        {
            EBookConverter.Instance.Continue();
        }

        public void ConvertStop()
        {
            EBookConverter.Instance.ClearTasks();
            IsConvertRunning = false;
        }

        /// <summary>
        /// Sets the rows' convert flags back, so the list can be converted again.
        /// </summary>
        public void ResetConvert()
        {
            foreach (var file in _files)
            {
                file.IsConverted = false;
                file.IsConverting = false;
                file.IsConvertProcessStarted = false;
                file.PercentConverted = 0;
            }
        }

        public void OpenResultFolder()
        {
            var converted = _files.FirstOrDefault(x => x.IsConverted);
            if (converted != null)
                converted.OpenResultFolder();
        }

        private void OnFile(Guid id, Action<FileForConvert> action)
        {
            OnUiThread(() =>
            {
                var file = _files.FirstOrDefault(x => x.ConversionItemID == id);
                if (file != null)
                    action(file);
            });
        }

        private static void OnUiThread(Action action)
        {
            Application.Current.Dispatcher.BeginInvoke(action);
        }

        #endregion
    }
}
