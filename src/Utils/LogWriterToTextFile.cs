/*
 * Writes LoggedRecord entries to a text file, one line per record with a severity prefix, a
 * timestamp, the procedure name and the message, plus exception details when present. The file is
 * opened lazily, the first time the WriterTextFile property is read, which happens on the first
 * WriteLog call or on Dispose. IsOverrideLogFile must be set before that first read to choose
 * between truncating and appending. Failures while opening or writing go to the console rather
 * than being thrown, so logging never interrupts the caller except for a null record.
 */
using System;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows;
using System.IO;
using System.Diagnostics;

namespace Sytemex.Converter.UI.Utils
{
    class LogWriterToTextFile : IDisposable
    {
        #region Fields

        private StreamWriter _writerTextFile = null;
        private FileStream _textFileStream = null;
        /// <summary>
        /// Relative default path, resolved against the current working directory; the constructor
        /// always replaces it with the caller's path.
        /// </summary>
        private string _strFilePath = "LogSytemexConverter.log";

        /// <summary>
        /// When true, timestamps carry the full date plus milliseconds; when false only the long
        /// time string is written.
        /// </summary>
        private bool _isWriteDateTime = false;
        /// <summary>
        /// Nothing in this class sets this to false, so the procedure name is always written before
        /// the message.
        /// </summary>
        private bool _writeProcedureName = true;

        //the message for the saved string
        private string prefixError = "ERROR >>> ";
        /// <summary>
        /// The error, warning and info prefixes are all ten characters wide, so messages line up in
        /// the file.
        /// </summary>
        private string prefixWarning = "warning > ";
        private string prefixInfo = "          ";
        /// <summary>
        /// Used when a record's Type matches none of the three enum members, e.g. an unset Type,
        /// whose default value 0 is not defined in TypeLogRecord.
        /// </summary>
        private string prefixLog = "E R R O R - LOG TYPE ERROR ";

        //flag used to determine if WriterTextFile has been initialized
        //this creates a log file only if it is needed
        private bool _isLoadWriterTextFile = false;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is overrided log file.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is overrided log file; otherwise, <c>false</c>.
        /// </value>
        public bool IsOverrideLogFile { get; set; }

        /// <summary>
        /// Gets the writer text file, initialize log file if not initialized.
        /// </summary>
        /// <value>The writer text file.</value>
        private StreamWriter WriterTextFile
        {
            get
            {
                // The flag is set even when opening failed, so a failed open is not retried and
                // every later read returns null.
                if (!_isLoadWriterTextFile)
                {
                    OpenWriterTextFile();//instantiate _writerTextFile if it has not already been instantiate
                    _isLoadWriterTextFile = true;
                }
                return _writerTextFile;
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Only stores the settings; no file is touched until the first write or Dispose.
        /// </summary>
        public LogWriterToTextFile(string strFilePath, bool isWriteDateTime)
        {
            _isWriteDateTime = isWriteDateTime;
            _strFilePath = strFilePath;
        }

        #endregion

        #region Private Methods
        #region WriteMessageToTextFile
        /// <summary>
        /// Writes the message to text file.
        /// </summary>
        /// <param name="log">The log.</param>
        /// <param name="prefix">The prefix.</param>
        private void WriteMessageToTextFile(LoggedRecord log, string prefix)
        {
            if (WriterTextFile == null) return;

            if (log != null)
            {
                WriterTextFile.Write(prefix);

                if (_isWriteDateTime)
                {

                    // Pads milliseconds to three digits by hand because DateTime's default string
                    // has no fraction: 7 ms gives ".007", 45 ms gives ".045", 123 ms gives ".123".
                    if (log.DateLog.Millisecond >= 100)
                    {
                        WriterTextFile.Write(log.DateLog + "." + log.DateLog.Millisecond);
                    }
                    else if (log.DateLog.Millisecond < 10)
                    {
                        WriterTextFile.Write(log.DateLog + ".00" + log.DateLog.Millisecond);
                    }
                    else
                        WriterTextFile.Write(log.DateLog + ".0" + log.DateLog.Millisecond);

                }
                else
                {
                    // Without the date flag only the time of day is written, at whole-second
                    // precision in the current culture's long time format.
                    WriterTextFile.Write(log.DateLog.ToLongTimeString());
                }

                WriterTextFile.Write(" - ");

                if (_writeProcedureName)
                {
                    WriterTextFile.Write(log.ProcedureName);
                    WriterTextFile.Write(": ");
                }

                WriterTextFile.WriteLine(log.Message);

                if (log.Exeption != null)
                {
                    WriterTextFile.WriteLine("Exception: " + log.Exeption.ExepType + " - " + log.Exeption.Message);
                    WriterTextFile.WriteLine("StackTrace: " + log.Exeption.StackTrace);
                    WriterTextFile.WriteLine("InnerExeption: " + log.Exeption.InnerExeption);
                }

                // A multi-line message gets an extra blank line after it to separate it from the
                // next record; a null Message throws here after the record is written, and
                // WriteLog's catch reports it.
                if (log.Message.IndexOf(Environment.NewLine) > -1)
                {
                    WriterTextFile.WriteLine();
                }
            }
            else
            {
                WriterTextFile.WriteLine("E R R O R  -->> Empty log received");
            }
        }
        #endregion

        /// <summary>
        /// Opens the writer text file.
        /// </summary>
        private void OpenWriterTextFile()
        {
            try
            {
                // Create truncates any existing file; otherwise the log is added to its end.
                FileMode fileMode = IsOverrideLogFile ? FileMode.Create : FileMode.Append;

                // FileShare.ReadWrite lets other processes open and write the same file while this
                // writer holds it open.
                _textFileStream = File.Open(_strFilePath, fileMode, FileAccess.Write, FileShare.ReadWrite);

                _writerTextFile = new StreamWriter(_textFileStream);
                // AutoFlush pushes each write to disk immediately, so records already written
                // survive a crash.
                _writerTextFile.AutoFlush = true;
                _writerTextFile.WriteLine();
                _writerTextFile.WriteLine("******************************************************");
                _writerTextFile.WriteLine("          Log started - " + DateTime.Now);
                _writerTextFile.WriteLine("******************************************************");

            }
            catch (Exception ex)
            {
                // After a failure both the writer and the stream stay null, and
                // WriteMessageToTextFile then skips every record silently.
                Console.WriteLine("Error initializing logging subsystem: " + ex.Message);

            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Writes the log.
        /// </summary>
        /// <param name="log">The log.</param>
        public void WriteLog(LoggedRecord log)
        {
            // Null is the only input that reaches the caller as an exception; anything failing
            // further down is caught below.
            if (log == null)
                throw new ArgumentNullException("log");

            try
            {
                string prefix = prefixLog;
                switch (log.Type)
                {
                    case TypeLogRecord.Error:
                        {
                            prefix = prefixError;
                            break;
                        }
                    case TypeLogRecord.Warning:
                        {
                            prefix = prefixWarning;
                            break;
                        }
                    case TypeLogRecord.Info:
                        {
                            prefix = prefixInfo;
                            break;
                        }
                }

                WriteMessageToTextFile(log, prefix);

            }
            catch (Exception ex)
            {
                Console.WriteLine("Error saving log record: " + ex.Message);
            }
        }

        /// <summary>
        /// Close reads WriterTextFile, so disposing a log that never received a record still
        /// creates the file and writes the start and closing banners.
        /// </summary>
        public void Dispose()
        {
            Close();
        }

        /// <summary>
        /// Closes this instance.
        /// </summary>
        private void Close()
        {
            if (WriterTextFile != null)
            {
                _writerTextFile.WriteLine("******************************************************");
                _writerTextFile.WriteLine("          Closing - " + DateTime.Now);
                _writerTextFile.WriteLine("******************************************************");
                _writerTextFile.WriteLine();
                _writerTextFile.WriteLine();
                WriterTextFile.Flush();
                WriterTextFile.Close();
                // Closing the StreamWriter already closes this stream, so this second close has no
                // further effect.
                _textFileStream.Close();
            }
        }
        #endregion

    }
}
