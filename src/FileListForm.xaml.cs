/*
 * Code-behind for the list of files to convert, bound to the shared FileListFormVM instance. Items
 * dragged within the list are taken out of FilesController when dragging starts and inserted back
 * when it ends. Files dropped from outside first raise a preview adorner on DragEnter. On Drop,
 * the unsupported ones go to the alert, and the accepted ones wait in _droppedFiles until the
 * alert closes and are then added.
 */
namespace Sytemex.Converter.UI
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Linq;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using Sytemex.Converter.UI.ViewModel;
    using Sytemex.Converter.UI.Model;
    using Sytemex.Converter.UI.Properties;
    using System.Windows.Markup;
    using Sytemex.Converter.UI.Controls;
    using System.Windows.Media.Animation;
    using System.Windows.Documents;
    using Sytemex.Converter.UI.Utils;

    public partial class FileListForm : UserControl
    {
        FileListFormVM _viewModel;
        FilePreviewAdorner _adorner;
        FileForConvert _draggedItem;
        /// <summary>
        /// Accepted paths from the last drop, held until the alert is closed.
        /// </summary>
        private string[] _droppedFiles;

        public FileListForm()
        {
            InitializeComponent();
            _viewModel = FileListFormVM.Instance;
            DataContext = _viewModel;

            lstFiles.StartedDragging += new EventHandler<StartedDraggingEventArgs>(lstFiles_StartedDragging);
            lstFiles.FinishedDragging += new EventHandler<FinishedDraggingEventArgs>(lstFiles_FinishedDragging);
            AppVM.Instance.OnAlertClosed += new EventHandler(Instance_OnAlertClosed);
        }

        public void lstFiles_FinishedDragging(object sender, FinishedDraggingEventArgs e)
        {
            // An AfterItem that is not a FileForConvert becomes null here and is passed on to
            // InsertFile as null.
            FileForConvert targetFileForConvert = (e.AfterItem as FileForConvert);
            FilesController.Instance.InsertFile(_draggedItem, targetFileForConvert);
            _draggedItem = null;
        }

        public void lstFiles_StartedDragging(object sender, StartedDraggingEventArgs e)
        {
            if (!(e.DraggingItem is FileForConvert))
                return;

            _draggedItem = e.DraggingItem as FileForConvert;
            // The item stays out of the controller for the length of the drag and is put back by
            // lstFiles_FinishedDragging.
            FilesController.Instance.RemoveFile(_draggedItem);
        }


        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            // The height is truncated to whole pixels, e.g. 412.8 becomes 412.
            FilesController.HeightFileListWorkArea = (int)sizeInfo.NewSize.Height;
        }
        
        private void lstFiles_Drop(object sender, DragEventArgs e)
        {
            var files = Helpers.GetMultipleFilenameByDragEvent(e);

            _droppedFiles = Helpers.BuildFileListFromDrop(files);

            // Files dropped but filtered out are listed in the alert one by one; an empty array
            // closes it at once. Dropped folders are left out of the list.
            var notSupportedFiles = files.Except(_droppedFiles).Where(f => !System.IO.Directory.Exists(f)).ToArray();
            AppVM.Instance.ShowFileAlertForm(notSupportedFiles);

            // The adorner exists only after a DragEnter; Dropped ends the forced drag that
            // DragEnter started.
            if (_adorner != null)
            {
                lstFiles.Dropped();
            }
        }

        public void Instance_OnAlertClosed(object sender, EventArgs e)
        {
            if (_droppedFiles != null && _droppedFiles.Length > 0)
            {
                FilesController.AddFiles(false, _droppedFiles);
            }
            // Reset to empty so that a later alert close does not add the same files a second
            // time.
            _droppedFiles = new string[0];
        }

        private void lstFiles_DragEnter(object sender, DragEventArgs e)
        {
            string fileName = Helpers.GetSingleFilenameByDragEvent(e);
            _adorner = new FilePreviewAdorner(lstFiles, fileName);
            // The list is put into forced drag mode with the adorner as the dragged visual.
            lstFiles.ForceDragging = true;
            lstFiles.ForceDrag = _adorner;
            lstFiles.AdornerLayer.Add(_adorner);
        }

        private void lstFiles_DragLeave(object sender, DragEventArgs e)
        {
            lstFiles.Dropped();
            lstFiles.ForceDragging = false;
            lstFiles.ForceDrag = null;
        }

        private void Border_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            scrollVeiwerDevices.MouseWheel();
        }

    }
}
