using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Sytemex.Converter.UI.Utils
{
    /// <summary>
    /// Provides info about catching exception.
    /// This class uses in Logger.
    /// </summary>
    [DataContract]
    public class LoggedExeption
    {
        /// <summary>
        /// Stored as the inner exception's full ToString text, which includes its own inner chain;
        /// null when there is none.
        /// </summary>
        [DataMember]
        public string InnerExeption;
        [DataMember]
        public string ExepType = string.Empty;
        [DataMember]
        public string Message = string.Empty;
        [DataMember]
        public string StackTrace = string.Empty;
        [DataMember]
        public string Source = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="LoggedExeption"/> class.
        /// </summary>
        /// <param name="ex">The ex.</param>
        public LoggedExeption(Exception ex)
        {
            // A null exception leaves the default empty strings, with InnerExeption null.
            if (ex == null)
                return;
            // An error while reading the exception is written to the console and not thrown, so
            // the fields read before the failure are kept.
            try
            {
                ExepType = ex.GetType().ToString();
                Message = ex.Message;
                // StackTrace is null for an exception that was never thrown, so it can be null
                // here.
                StackTrace = ex.StackTrace;
                Source = ex.Source;
                if (ex.InnerException != null)
                    InnerExeption = ex.InnerException.ToString();
            }
            catch (Exception exeption)
            {
                Console.WriteLine("Error forming LoggedExeption: " + exeption.ToString());
            }
        }
    }
}
