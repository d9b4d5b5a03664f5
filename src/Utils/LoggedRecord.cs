using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Sytemex.Converter.UI.Utils
{
    /// <summary>
    /// Provides few information about records.
    /// It uses in logging procedure.
    /// </summary>
    [DataContract]
    public class LoggedRecord
    {
        /// <summary>
        /// Date, message, procedure and exception go into the serialized log; Type does not.
        /// </summary>
        [DataMember]        
        public DateTime DateLog;
        [DataMember]        
        public string Message;
        [XmlIgnore]
        [IgnoreDataMember]
        public TypeLogRecord Type;
        [DataMember]        
        public LoggedExeption Exeption;

        /// <summary>
        /// Sets down exception in record.
        /// </summary>
        /// <param name="ex"></param>
        public void SetLoggedExeption(Exception ex)
        {
            // A null exception leaves any earlier value unchanged instead of clearing it.
            if (ex != null)
                Exeption = new LoggedExeption(ex);
        }

        /// <summary>
        /// Starts empty but may be set to null by the constructor.
        /// </summary>
        [DataMember]        
        public string ProcedureName = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="LoggedRecord"/> class.
        /// </summary>
        /// <param name="typeLog">The type log.</param>
        /// <param name="dateLog">The date log.</param>
        /// <param name="procedureName">Name of the procedure.</param>
        /// <param name="text">The text.</param>
        public LoggedRecord(TypeLogRecord typeLog, DateTime dateLog, string procedureName, string text)
        {
            // The exception is stored as a plain snapshot of strings, not as the exception object,
            // so it can be serialized.
            DateLog = dateLog;
            Message = text;
            Type = typeLog;
            ProcedureName = procedureName;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LoggedRecord"/> class.
        /// </summary>
        /// <param name="typeLog">The type log.</param>
        /// <param name="dateLog">The date log.</param>
        /// <param name="procedureName">Name of the procedure.</param>
        /// <param name="text">The text.</param>
        /// <param name="exception">The exception.</param>
        public LoggedRecord(TypeLogRecord typeLog, DateTime dateLog, string procedureName, string text, Exception exception)
            : this(typeLog, dateLog, procedureName, text)
        {
            if (exception != null)
                SetLoggedExeption(exception);
        }
    }
}
