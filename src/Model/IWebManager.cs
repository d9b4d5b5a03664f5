/*
 * Declares the contract for update checking, downloading a new version and opening the home page,
 * plus an enum classifying an update check's outcome.
 */
using System;
using System.Windows;

namespace Sytemex.Converter.UI.Model
{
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

    public enum UpdateCheckStatus
    {
        YourVersionIsAlright=0,
        YourVersionIsOld=1,
        Unknown = 2,
        Except=3,
    }
}
