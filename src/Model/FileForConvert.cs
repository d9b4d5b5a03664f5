/*
 * Represents one input file as a bindable list row. It holds the source and result FileInfo, the
 * conversion state flags, the progress and the error text. The three flags
 * IsConvertProcessStarted, IsConverting and IsConverted feed computed visibility and color
 * properties, so each flag setter also raises change notifications for the properties derived from
 * it. An item built with the parameterless constructor is an empty placeholder with no FileInfo.
 * ToConversionItem turns a real item into a ConversionItem and records its ID, and the commands
 * remove the item from FilesController or open the converted file.
 */
using System;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows;
using System.Windows.Media;
using System.IO;
using System.Windows.Threading;
using Sytemex.Converter.UI.ViewModel;
using Sytemex.Converter.UI.Utils;
using Sytemex.EbookConverter.ConversionCore;

namespace Sytemex.Converter.UI.Model {
    public class FileForConvert : ViewModelBase {
        #region Private Fields

        /// <summary>
        /// Divisor used by GetReadableFileSize: 1024 bytes per KB and 1024 * 1024 bytes per MB.
        /// </summary>
        private static readonly int _bytesInKilo = 1024;
        private bool _isConverted;
        private bool _isConverting;
        private bool _isConvertProcessStarted;
        private double _percentConverted;
        private BitmapImage _image;
        private string _name;
        private long _fileSize;
        private string _fileSizeStr;
        /// <summary>
        /// True only for items made by the parameterless constructor; such items have no FileInfo,
        /// get no default image and never compare equal to another instance.
        /// </summary>
        private bool _isEmpty;
        /// <summary>
        /// Set by ToConversionItem and exposed read-only as ConversionItemID; it stays Guid.Empty
        /// until then.
        /// </summary>
        private Guid _conversionItemID;
        private bool _isContentClearButton;
        private Visibility _deleteButtonVisibility;
        private bool _isErrorConverted;
        private string _errorConvertedMessage;

        private static Color GrayColor = Colors.Gray;
        private static Color RedColor = Colors.Red;

        #endregion Private Fields

        #region public properties

        /// <summary>
        /// Source file, assigned only by the FileInfo constructor and only after the chained name
        /// and format constructor has already run.
        /// </summary>
        public FileInfo FileInfo { get; private set; }

        public string Format {
            get;
            set;
        }

        /// <summary>
        /// Output file of the conversion; when it is set, OpenResultFolder opens its folder instead
        /// of the source file's folder.
        /// </summary>
        public FileInfo FileInfoResultConvert { get; set; }

        public string FormatResult {
            get;
            set;
        }

        /// <summary>
        /// The handler is DeleteFileFromList, which receives the command parameter;
        /// OpenFileAfterConvertCommand uses a handler with no parameter.
        /// </summary>
        public ICommand DeleteCommand {
            get {
                return Commands.GetOrCreateCommand(() => DeleteCommand, DeleteFileFromList);
            }
        }

        public ICommand OpenFileAfterConvertCommand {
            get {
                return Commands.GetOrCreateCommand(() => OpenFileAfterConvertCommand, OpenConvertedFile);
            }
        }

        /// <summary>
        /// Removes this item from the shared FilesController list and switches the app back to the
        /// start form once the list holds no files. The parameter is not read.
        /// </summary>
        private void DeleteFileFromList(object contextMenu) {
            FilesController.Instance.RemoveFile(this);

            if (FilesController.Instance.GetCountFiles() == 0)
            {
                AppVM.Instance.ShowStartForm();            
            }            
        }

        #region ContextMenu Click

        /// <summary>
        /// Opens the converted result with its associated application; nothing happens if no result
        /// file is set or the file no longer exists.
        /// </summary>
        private void OpenConvertedFile() {
            OpenFile(FileInfoResultConvert);
        }
        #endregion ContextMenu Click
        #endregion public properties


        #region Public Methods

        public void AddNextImage(BitmapImage image) {
       
        }

        /// <summary>
        /// Any progress above zero dims the image to 0.7; zero restores full opacity, including the
        /// reset to zero done when IsConverted turns true.
        /// </summary>
        private void RefreshOpacity() {
            if (PercentConverted > 0)
                ImageOpacity = 0.7;
            else
                ImageOpacity = 1.0;
        }

        internal void OpenFile() {
            OpenFile(FileInfo);
        }

        /// <summary>
        /// UseShellExecute makes Windows open the file with the program associated with its
        /// extension. A null or missing file is skipped without notice, while a launch failure is
        /// logged and reported in a message box.
        /// </summary>
        internal void OpenFile(FileInfo file) {

            try
            {
                if (file != null && file.Exists)
                {
                    System.Diagnostics.Process p = new System.Diagnostics.Process();
                    p.StartInfo.FileName = file.FullName;
                    p.StartInfo.UseShellExecute = true;
                    p.Start();
                }
            }
            catch (Exception ex)
            {
                Logger.WriteError("FileForConvert.OpenFile()", "Error: ", ex);
                MessageBox.Show("No application is associated with the specified file for this operation");
            }
        }

        /// <summary>
        /// Opens Explorer on the result file's folder if a result is set and otherwise on the
        /// source file's folder; it returns early only when both are null. The path is quoted so a
        /// folder with spaces stays one argument, and failures are only logged.
        /// </summary>
        internal void OpenResultFolder() {
            if (FileInfo == null & FileInfoResultConvert == null)
                return;

            try
            {
                var dir = FileInfoResultConvert == null ? FileInfo.Directory : FileInfoResultConvert.Directory;

                if (dir.Exists)
                {
                    System.Diagnostics.Process p = new System.Diagnostics.Process();
                    p.StartInfo.FileName = "explorer";
                    p.StartInfo.WorkingDirectory = dir.FullName;
                    p.StartInfo.Arguments = "\"" + dir.FullName + "\"";
                    p.Start();
                }
            }
            catch (Exception ex)
            {
                Logger.WriteError("OpenResultFolder()", "Error opening folder in explorer", ex);
            }
        }

        /// <summary>
        /// Writes the backing fields directly because the error properties have no setters, then
        /// notifies the three properties that read them so the text and its visibility update
        /// together. CleanError reverses this in the same way.
        /// </summary>
        internal void SetError(string exceptionMsg)
        {
            _isErrorConverted = true;
            _errorConvertedMessage = exceptionMsg;

            OnPropertyChanged("IsErrorConverted");
            OnPropertyChanged("ErrorConvertedMessage");
            OnPropertyChanged("ErrorVisibility");
        }

        internal void CleanError()
        {
            _isErrorConverted = false;
            _errorConvertedMessage = String.Empty;

            OnPropertyChanged("IsErrorConverted");
            OnPropertyChanged("ErrorConvertedMessage");
            OnPropertyChanged("ErrorVisibility");
        }

        /// <summary>
        /// Placeholders get no image, and every other item gets the shared PageBigIcoImage
        /// application resource; FindResource throws if that key is absent.
        /// </summary>
        private BitmapImage GetDefaultBookImage() {
            if (_isEmpty)
                return null;
            else
                return (BitmapImage)Application.Current.FindResource("PageBigIcoImage");
        }

        /// <summary>
        /// Picks the unit by threshold and rounds to two decimals: 500 gives "500 B", 1536 gives
        /// 1536 / 1024 = 1.5 and "1.5 KB", and 3145728 gives "3 MB". Every size from 1 MB up stays
        /// in MB. The decimal separator follows the current culture.
        /// </summary>
        private static string GetReadableFileSize(long fileSize) {
            if (fileSize < _bytesInKilo)
                return fileSize + " B";
            else if (fileSize < _bytesInKilo * _bytesInKilo)
                return Math.Round((double)fileSize / _bytesInKilo, 2) + " KB";
            else
                return Math.Round((double)fileSize / (_bytesInKilo * _bytesInKilo), 2) + " MB";
        }
        #endregion Public Methods


        #region public property

        public Guid ConversionItemID {
            get { return _conversionItemID; }
        }

        /// <summary>
        /// True when Name is longer than 20 characters, so a 21-character name counts as long and a
        /// 20-character name does not.
        /// </summary>
        public Boolean IsTextLong {
            get 
            { 
                if (this.Name == null)
                    return false;

                return Name.Length > 20;
            }
        }

        public string Name {
            get {
                return _name;
            }
            // A null or empty value becomes "N/A", followed by the source file name in parentheses
            // when FileInfo is already set. In the FileInfo constructor the name is set before
            // FileInfo is assigned, so that suffix is not added there. IsTextLong is notified
            // because it is derived from Name.
            set {
                if (_name == value)
                    return;


                if (!String.IsNullOrEmpty(value))
                    _name = value;
                else {
                    _name = "N/A";
                    if (FileInfo != null)
                        _name += " (" + FileInfo.Name + ")";
                }
                

                OnPropertyChanged("IsTextLong");
                OnPropertyChanged("Name");
            }
        }

        public bool IsConverted {
            get {
                return _isConverted;
            }
            // Turning true resets progress to 0, which also restores the image opacity, and clears
            // IsConverting, which hides the progress rate. Turning false only raises the
            // notifications, which cover the properties computed from this flag.
            set {
                if (_isConverted == value)
                    return;

                _isConverted = value;
                if (_isConverted == true)
                {
                    PercentConverted = 0;
                    IsConverting = false; 
                    DeleteButtonVisibility = Visibility.Hidden;
                    ProgressRateVisibility = Visibility.Hidden;

                }

                OnPropertyChanged("IsConverted");
                OnPropertyChanged("DeleteButtonVisibility");
                OnPropertyChanged("WaitConversionVisibility");
                OnPropertyChanged("PlayButtonVisibility");
                OnPropertyChanged("ColorBack");
            }
        }

        public bool IsConverting {
            get {
                return _isConverting;
            }
            // Progress rate visibility follows this flag: visible while converting and hidden
            // otherwise.
            set {
                if (_isConverting == value)
                    return;

                _isConverting = value;
                if (_isConverting == true)
                {
                    ProgressRateVisibility = Visibility.Visible;
                }
                else
                {
                    ProgressRateVisibility = Visibility.Hidden;
                }

                OnPropertyChanged("IsConverting");
                OnPropertyChanged("WaitConversionVisibility");
                OnPropertyChanged("DeleteButtonVisibility");                
            }
        }

        public bool IsConvertProcessStarted {
            get {
                return _isConvertProcessStarted;
            }
            // Once the process has started, the item loses its delete button and name editing.
            // Until it is converting or converted, it shows the waiting indicator, and the
            // notifications refresh those computed properties.
            set {
                if(_isConvertProcessStarted == value)
                    return;

                _isConvertProcessStarted = value;
                OnPropertyChanged("IsConvertProcessStarted");
                OnPropertyChanged("DeleteButtonVisibility");
                OnPropertyChanged("WaitConversionVisibility");
                OnPropertyChanged("IsEnabledChangeFileName");
            }
        }

        /// <summary>
        /// Reads the length from disk on first access and caches it. Zero counts as not yet read,
        /// so an empty or missing file is checked again on every access.
        /// </summary>
        public long FileSize {
            get {
                if (_fileSize == 0)
                    if (FileInfo != null && FileInfo.Exists)
                        _fileSize = FileInfo.Length;

                  return _fileSize;

            }
        }

        /// <summary>
        /// Formatted once and then cached, so later changes to FileSize do not change this text.
        /// </summary>
        public string FileSizeStr {
            get {
                if (String.IsNullOrEmpty(_fileSizeStr))
                    _fileSizeStr = GetReadableFileSize(FileSize);

                return _fileSizeStr;
            }
        }

        public double PercentConverted {
            get {
                return _percentConverted;
            }
            // The text form truncates the value, so 45.9 becomes "45%"; every change also
            // recomputes ImageOpacity.
            set {
                if (_percentConverted == value)
                    return;

                _percentConverted = value;
                _strPercentConverted = ((int)_percentConverted).ToString() + "%";
                OnPropertyChanged("PercentConverted");
                OnPropertyChanged("PercentConvertedString");
                RefreshOpacity();
            }
        }

        public string PercentConvertedString {
            get {
                return _strPercentConverted;
            }
        }
        /// <summary>
        /// Starts as "0%" because setting PercentConverted to its default of 0 returns early and
        /// never formats the text.
        /// </summary>
        private string _strPercentConverted = "0%";

        public double ImageOpacity {
            get {
                return _imageOpacity;
            }
            set {
                if (_imageOpacity == value)
                    return;

                _imageOpacity = value;
                OnPropertyChanged("ImageOpacity");
            }
        }
        private double _imageOpacity = 1;

        /// <summary>
        /// Falls back to the default image on first read and caches it; the setter replaces the
        /// image and notifies without an equality check.
        /// </summary>
        public BitmapImage ImageBook {
            get {
                if (_image == null)
                    _image = GetDefaultBookImage();

                return _image;
            }
            set { 
                _image = value;
                OnPropertyChanged("ImageBook");
            }
        }

        public bool IsContentClearButton {
            get 
            {
                return _isContentClearButton;
            }
            set 
            {
                if (_isContentClearButton == value)
                    return;

                _isContentClearButton = value;
                OnPropertyChanged("IsContentClearButton");
                OnPropertyChanged("ClearFileListButtonVisibility");
            }        
        }

        /// <summary>
        /// Collapsed rather than Hidden, so the button takes no layout space when it is not shown.
        /// </summary>
        public Visibility ClearFileListButtonVisibility {            
            get 
            {
                if (_isContentClearButton == false)
                    return Visibility.Collapsed;
                else
                    return Visibility.Visible;
            }        
        }

        /// <summary>
        /// Computed from IsConvertProcessStarted alone: the delete button is visible until the
        /// conversion process starts.
        /// </summary>
        public Visibility DeleteButtonVisibility {            
            get 
            {
                if (IsConvertProcessStarted == false)
                    return Visibility.Visible;
                else
                    return Visibility.Hidden;
            }
            set 
            {
                //do noting
            }
        }

        public Visibility SplitVisibility {
         
            get { 
                return _splitVisibility;
            }
            set {
                _splitVisibility = value;
                OnPropertyChanged("SplitVisibility");
            }        
        }
        private Visibility _splitVisibility = Visibility.Hidden;

        /// <summary>
        /// Visible only for an item that has been started but is neither converting nor converted,
        /// that is, one still waiting its turn.
        /// </summary>
        public Visibility WaitConversionVisibility {
            get {
                 if ((IsConvertProcessStarted == true) && (IsConverted == false) && (IsConverting == false))
                    return Visibility.Visible;

                 return Visibility.Hidden;
            }
            set {
                if (value == _waitConversionVisibility)
                    return;

                _waitConversionVisibility = value;
                OnPropertyChanged("WaitConversionVisibility");
            }
        }
        private Visibility _waitConversionVisibility = Visibility.Hidden;

        /// <summary>
        /// Computed from IsConverted: the play button shows only after the conversion completes.
        /// </summary>
        public Visibility PlayButtonVisibility {
            get {
                if(IsConverted == true)
                    return Visibility.Visible;
                else
                    return Visibility.Hidden;
            }
            set {
               _playButtonVisibility = value;
               OnPropertyChanged("PlayButtonVisibility");
            }
        }
        private Visibility _playButtonVisibility = Visibility.Hidden;

        public Visibility ProgressRateVisibility {
            get 
            {
                return _progressRateVisibility;
            }
            set {
                if (_progressRateVisibility == value)
                    return;

                _progressRateVisibility = value;
                OnPropertyChanged("ProgressRateVisibility");
            }
        }
        private Visibility _progressRateVisibility = Visibility.Hidden;

        /// <summary>
        /// Set only by the constructors; IsNotEmpty is its negation and is notified together with
        /// it.
        /// </summary>
        public bool IsEmpty {
            get {
                return _isEmpty;
            }
            private set {
                if (value == _isEmpty)
                    return;

                _isEmpty = value;
                OnPropertyChanged("IsEmpty");
                OnPropertyChanged("IsNotEmpty");
            }        
        }
        public bool IsNotEmpty {
            get {
                return !_isEmpty;
            }
        }

        public SolidColorBrush ColorBack {
            get {
                if (IsConverted == true)
                    return backgrdConverted;
                else
                    return backgrdNormal;
            }
        }
        /// <summary>
        /// Both brushes are static, so every item shares the same two instances. Converted rows get
        /// a fixed opaque color and all other rows stay transparent.
        /// </summary>
        private static SolidColorBrush backgrdNormal = new SolidColorBrush(Colors.Transparent);
        private static SolidColorBrush backgrdConverted = new SolidColorBrush(Color.FromArgb(255, 174, 179, 30));

        public bool IsErrorConverted {
            get {
                return _isErrorConverted;
            }
        }

        public string ErrorConvertedMessage {
            get {
                return _errorConvertedMessage;
            }
        }

        public Visibility ErrorVisibility {
            get {

                if (IsErrorConverted == true)
                    return Visibility.Visible;
                else
                    return Visibility.Hidden;
            }
        }

        public bool IsEnabledChangeFileName {
            get {
                if (IsConvertProcessStarted == true)
                    return false;
                else
                    return true;
            }
        }
        #endregion public property

        #region construct

        /// <summary>
        /// Builds an empty placeholder; PercentConverted = 0 equals the default, so its setter
        /// returns at once.
        /// </summary>
        public FileForConvert() {
            IsEmpty = true;
            PercentConverted = 0;

        }

        /// <summary>
        /// The chained constructor sets Name from the file name and Format from the extension, for
        /// example ".pdf"; only after that are FileInfo and IsEmpty assigned.
        /// </summary>
        public FileForConvert(FileInfo pathToFile)
			: this(pathToFile.Name, pathToFile.Extension) {
            FileInfo = pathToFile;
            IsEmpty = false;
        }

        public FileForConvert(string name, string format) {
            // Drops the last extension, so "a.b.epub" becomes "a.b" and ".epub" falls back to
            // "N/A". A name with no dot is kept whole.
            Name = Path.GetFileNameWithoutExtension(name);
            Format = format;
        }
        #endregion construct

        #region Methods

        /// <summary>
        /// Creates a conversion request from a new Guid, the source file's full path and the
        /// extension of the format currently selected in FormatManager, not this item's Format. The
        /// Guid is stored so the item can later be identified by ConversionItemID. FileInfo must be
        /// set, because on a placeholder the FullName access throws.
        /// </summary>
        public ConversionItem ToConversionItem() {
            var conversionItem = new ConversionItem(Guid.NewGuid(), this.FileInfo.FullName, FormatManager.Instance.SelectedFormatItem.Extension);

            this._conversionItemID = conversionItem.ID;

            return conversionItem;
        } 
        #endregion Methods

        #region Equals
        
        /// <summary>
        /// Hands off to the typed overload after the null and reference checks; an object of any
        /// other type compares unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (Object.ReferenceEquals(this, obj))
            {
                return true;
            }
            
            if (obj is FileForConvert)
            {
                return this.Equals((FileForConvert)obj);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Two distinct items are equal only if neither is a placeholder and both have a FileInfo
        /// with the same FullName, compared case-sensitively. Adding the same path twice therefore
        /// gives equal items, while two placeholders differ unless they are the same instance.
        /// </summary>
        public bool Equals(FileForConvert obj)
        {
            if (obj == null)
            {
                return false;
            }
            
            if (Object.ReferenceEquals(this, obj))
            {
                return true;
            }
            
            if ((this.IsEmpty) || (obj.IsEmpty))
            {
                return false;
            }

            if ((this.FileInfo != null) &&
                (obj.FileInfo != null))
            {
                return (this.FileInfo.FullName.Equals(obj.FileInfo.FullName));
            }

            return false;
        }
        #endregion
    }
}
