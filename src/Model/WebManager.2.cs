using System;
using System.Windows;

namespace Sytemex.Converter.UI.Model
{
    public struct GhostScriptRevision
    {
        public string ProductInformation;
        public string CopyrightInformations;
        public int intRevision;
        public int intRevisionDate;
    }


    /// <summary>
    /// Holds text as IntPtr, so the strings must be marshalled out separately, and the field order
    /// defines the layout.
    /// </summary>
    struct GS_Revision
    {
        public IntPtr strProduct;
        public IntPtr strCopyright;
        public int intRevision;
        public int intRevisionDate;

    }

    public interface IWebManager
    {
        Version NewExeVersion { get;  }
        Exception LastException { get; }
        string HomeUrl { get; }
        string DownloadLocation { get; }
        bool OpenHomeUrl();
        UpdateCheckStatus CheckUpdates(bool forced);

        bool DownloadNewVersion();
    }

    /// <summary>
    /// The values are explicit, so reordering the members keeps their numbers.
    /// </summary>
    public enum UpdateCheckStatus
    {
        YourVersionIsAlright=0,
        YourVersionIsOld=1,
        Unknown = 2,
        Except=3,
    }

    public delegate int StdioCallBack(System.IntPtr handle, System.IntPtr strptr, int count);
}
