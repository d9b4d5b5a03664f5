using System;

namespace Sytemex.Converter.UI.Utils
{
    /// <summary>
    /// Logger of application
    /// </summary>
    public class Logger : IDisposable
    {
        /// <summary>
        /// Log writer
        /// </summary>
        private LogWriterToTextFile _logWriter;

        /// <summary>
        /// Created on first use and kept for the life of the process.
        /// </summary>
        private static Logger _instance;
        internal static Logger Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new Logger();

                return _instance;
            }
        }

        #region Constructor

        // Cannot directly create object
        private Logger()
        {
            // The log file name is appended directly to this folder path, so the path must end
            // with a separator.
            string pathToFolder = ViewModel.AppVM.GetFolderForSaveLog();
            // The writer exists only if logging was enabled when the logger was created.
            if(Model.Config.ShouldWriteLog)
                _logWriter = new LogWriterToTextFile(pathToFolder + "LogSytemexConverter.log", true);
        }

        #endregion

        #region Write Log
        /// <summary>
        /// Writes record into log
        /// </summary>
        /// <param name="typeLog">Type of event to log</param>
        /// <param name="procedureName">Procedure name </param>
        /// <param name="text">Log description</param>
        private void WriteLog(TypeLogRecord typeLog, string procedureName, string text)
        {
            WriteLog(typeLog, procedureName, text, null);
        }

        /// <summary>
        /// Writes record into log
        /// </summary>
        /// <param name="typeLog">Type of event to log</param>
        /// <param name="procedureName">Procedure name </param>
        /// <param name="text">Log description</param>
        /// <param name="exception">Exception to log</param>
        private void WriteLog(TypeLogRecord typeLog, string procedureName, string text, Exception exception)
        {
            if (Model.Config.ShouldWriteLog)
            {
                // If logging is turned on later, the writer is still null and records are dropped.
                if (_logWriter == null) return;
                try
                {
                    var logRecord = new LoggedRecord(typeLog, DateTime.Now, procedureName, text, exception);

                    _logWriter.WriteLog(logRecord);
                }
                catch (Exception e)
                {
                    // Logging failures never propagate to the caller. They are only written to the
                    // console.
                    Console.WriteLine("Error saving log record: " + e.Message);
                }
            }
        }

        #endregion

        #region WriteInfo

        /// <summary>
        /// Запись информационного сообщения в файл диагностики.
        /// </summary>
        /// <param name="text">Информационное сообщение для файла диагностики</param>
        public static void WriteInfo(string text)
        {
            // Records without a procedure name get an empty one.
            WriteInfo("", text);
        }
        /// <summary>
        /// A call with exactly one extra string argument binds to WriteInfo(procedureName, text),
        /// not to this formatting overload.
        /// </summary>
        public static void WriteInfo(string text, params object[] parameters)
        {
            // String.Format runs before WriteLog's try block, so a placeholder mismatch throws to
            // the caller.
            WriteInfo("", String.Format(text, parameters));
        }


        public static void WriteInfo(string procedureName, string text)
        {
            Instance.WriteLog(TypeLogRecord.Info, procedureName, text);
        }

        public static void WriteInfo(string procedureName, string text, params object[] parameters)
        {
            // Formatting happens outside the logger's try block, so a FormatException reaches the
            // caller.
            Instance.WriteLog(TypeLogRecord.Info, procedureName, String.Format(text, parameters));
        }


        #endregion // WriteInfo

        #region WriteWarning

        /// <summary>
        /// Запись предупреждения в файл.
        /// </summary>
        /// <param name="procedureName">Имя процедуры, в которой возникла ошибка</param>
        /// <param name="text">Информационное сообщение о событии</param>
        public static void WriteWarning(string procedureName, string text)
        {
            Instance.WriteLog(TypeLogRecord.Warning, procedureName, text);
        }

        #endregion // WriteWarning

        #region WriteError

        /// <summary>
        /// Запись ошибки в файл (явная ошибка).
        /// </summary>
        /// <param name="procedureName">Имя процедуры, в которой возникла ошибка</param>
        /// <param name="text">Информационное сообщение о событии</param>
        public static void WriteError(string procedureName, string text)
        {
            Instance.WriteLog(TypeLogRecord.Error, procedureName, text);
        }


        /// <summary>
        /// Запись ошибки в файл (явная ошибка).
        /// </summary>
        /// <param name="procedureName">Имя процедуры, в которой возникла ошибка</param>
        /// <param name="text">Информационное сообщение о событии</param>
        /// <param name="exception">Exception</param>        
        public static void WriteError(string procedureName, string text, Exception exception)
        {
            Instance.WriteLog(TypeLogRecord.Error, procedureName, text, exception);
        }

        #endregion // WriteError

        /// <summary>
        /// Disposes log object
        /// </summary>
        public void Dispose()
        {
            // Releases the file writer if one was created. Instance keeps pointing to this object.
            if (_logWriter != null)
            {
                _logWriter.Dispose();
            }
        }
    }
}
