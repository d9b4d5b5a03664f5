/*
 * Handles the program's web work: opening its home, help and social pages in the default handler,
 * a check for updates at most once a day, and downloading a new installer. CheckUpdates reads a
 * remote XML version file and stores the new version and installer path. DownloadNewVersion works
 * only after those are set, either called directly or on a background thread. Errors from the
 * check and the download are kept in LastException rather than thrown, and the link openers report
 * failure by returning false.
 */
using System;
using System.Windows;
using System.Xml;
using System.Net;
using System.IO;
using System.Threading;
using System.Diagnostics;
using Sytemex.Converter.UI.ViewModel;
using Sytemex.Converter.UI.Utils;

namespace Sytemex.Converter.UI.Model
{
    public class WebManager : IWebManager
    {
        #region constants
        const string product = "ebook";
        #endregion

        #region Public Properties
        /// <summary>
        /// Set only by CheckUpdates from the remote file, and needed by DownloadNewVersion before
        /// it does anything.
        /// </summary>
        private string NewExePath { get; set; }
        public Version NewExeVersion { get; private set; }
        public Version OldExeVersion { get; private set; }
        public string DownloadLocation { get; private set; }
        public string Culture { get; private set; }
        /// <summary>
        /// Holds the latest failure from CheckUpdates or DownloadNewVersion and is not cleared when
        /// a later call succeeds.
        /// </summary>
        public Exception LastException { get; private set; }
        public string HomeUrl { 
            get 
            {
                // With no culture the bare site root is used; otherwise the culture becomes a path
                // segment, e.g. culture "de" gives the root followed by "/de/".
                var res = string.IsNullOrEmpty(this.Culture) ? 
                    String.Format("http://{0}.sytemexsoft.example", product) :
                    String.Format("http://{0}.sytemexsoft.example/{1}/", product, this.Culture); 
                return res;
            }
        }
        public string HelpUrl
        {
            get
            {
                // Without a culture this gives the same address as HomeUrl; with one it adds
                // "support" after the culture segment.
                var res = string.IsNullOrEmpty(this.Culture) ?
                   String.Format("http://{0}.sytemexsoft.example", product) :
                   String.Format("http://{0}.sytemexsoft.example/{1}/support", product, this.Culture);
                return res;
            }

        }

        public DateTime LastCheck { get; set; }
        #endregion

        #region ctor
        public WebManager(string culture, Version currentVersion, DateTime lastCheck)
        {
            NewExePath = null;
            NewExeVersion = null;
            this.Culture = culture;
            this.OldExeVersion = currentVersion;
            this.LastCheck = lastCheck; 
        }
        #endregion

        #region IWebManager Members

        public bool OpenHomeUrl()
        {
            try
            {
                // Process.Start on a URL hands it to the system's default handler; any exception
                // from that is reported as false.
                Process.Start(this.HomeUrl);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool OpenHelpUrl()
        {
            try
            {
                Process.Start(this.HelpUrl);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public UpdateCheckStatus CheckUpdates(bool force)
        {
            var distrPath = string.Format("https://{0}.sytemexsoft.example/ver.xml", product);
            Logger.WriteInfo("WebManager.CheckUpdates() path: " + distrPath);

            // Only the date parts are compared, so an earlier check today, say at 09:00, makes an
            // unforced call return Unknown at once.
            if (this.LastCheck.Date >= DateTime.Today && !force)
            {
                return UpdateCheckStatus.Unknown;
            }
            
            // The date is stamped before the network request, so a failed check still counts as
            // today's check.
            this.LastCheck = DateTime.Today;
            
            try
            {
                var doc = new XmlDocument();
                using (var xreader = new XmlTextReader(distrPath))
                {
                    // A version file that holds a DTD throws here and ends up as Except.
                    xreader.DtdProcessing = DtdProcessing.Prohibit;
                    doc.Load(xreader);
                }

                // A missing node throws a NullReferenceException, and text that Version cannot
                // parse throws too; both are caught and give Except.
                var newVer = doc.SelectSingleNode("/ebook/version").InnerText.Trim();
                Logger.WriteInfo("WebManager.CheckUpdates() new version = " + newVer);
                this.NewExePath = doc.SelectSingleNode("/ebook/distr_path").InnerText.Trim();
                this.NewExeVersion = new Version(newVer);
                // Version compares each part as a number, so "2.10" counts as newer than "2.9".
                if (this.NewExeVersion > this.OldExeVersion)
                {
                    return UpdateCheckStatus.YourVersionIsOld;
                }
                else if (this.NewExeVersion <= this.OldExeVersion)
                {
                    return UpdateCheckStatus.YourVersionIsAlright;
                }
            }
            catch (Exception e)
            {
                this.LastException = e;
                return UpdateCheckStatus.Except;
            }
            return UpdateCheckStatus.Unknown;
        }

        public bool DownloadNewVersion_Thread()
        {
            // The current object is passed as the thread parameter, and the true result means only
            // that the thread started, not that the download succeeded.
            var threadDownload = new Thread(DownloadNewVersion_Starter);
            threadDownload.Start(this);
            return true;
        }

        private static void DownloadNewVersion_Starter(Object param)
        {
            var webManager = (WebManager)param;
            webManager.DownloadNewVersion();
        }

        public bool DownloadNewVersion()
        {
            const int totalCount = 3;
            // The installer comes only over HTTPS, as the version file that names it does.
            if (this.NewExeVersion != null && this.NewExePath != null
                && this.NewExePath.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    // The temp file takes its name from the last segment of the installer URL.
                    this.DownloadLocation = Path.GetTempPath() + Path.GetFileName(this.NewExePath);
                    var count = totalCount;
                    using (var webClient = new WebClient())
                    {
                        // The stream is opened and closed at once only to read the response
                        // headers, which give the expected file size.
                        webClient.OpenRead(this.NewExePath).Close();
                        long fileLength = Convert.ToInt64(webClient.ResponseHeaders["Content-Length"]);
                        // The post-decrement gives exactly totalCount tries: count reads 3, 2, 1,
                        // then stops at 0.
                        while (count-- > 0) 
                        {
                            // Removes the file left by an earlier try; File.Delete does not throw
                            // when the file is absent.
                            File.Delete(this.DownloadLocation);
                            webClient.DownloadFile(this.NewExePath, this.DownloadLocation);
                            if (File.Exists(this.DownloadLocation))
                            {

                                FileInfo f = new FileInfo(this.DownloadLocation);
                                // A try counts as a success only when the saved size equals
                                // Content-Length; otherwise the loop downloads again.
                                if (fileLength == f.Length)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                    return false;
                }
                catch(Exception e)
                {
                    // The exception is recorded and control falls through to the final false.
                    this.LastException = e;
                }
            }
            return false;
        }

        public bool OpenTwitter()
        {
            // The social-page openers follow the same pattern as OpenHomeUrl, each with a fixed
            // address.
            const string url = "http://www.twitter.com/sytemexsoft";
            try
            {
                Process.Start(url);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool OpenFaceBook()
        {
            const string url = "http://www.facebook.com/sytemexsoftware";
            try
            {
                Process.Start(url);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool OpenYouTube()
        {
            const string url = "http://www.youtube.com/sytemexfreesoft";
            try
            {
                Process.Start(url);
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion
    }
}
