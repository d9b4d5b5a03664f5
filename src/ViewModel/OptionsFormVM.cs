using System;
using Sytemex.Converter.UI.Model;
using System.Collections.ObjectModel;
using System.Diagnostics;

namespace Sytemex.Converter.UI.ViewModel
{
    internal class OptionsFormVM : ViewModelBase
    {
        /// <summary>
        /// Form height in pixels; it is also the clip height used below.
        /// </summary>
        private int _height=345;

        public OptionsFormVM()
        {
        }
        
        private LanguageTemplate _selectedLanguage;

        #region presentation

        /// <summary>
        /// Gets the languages list.
        /// </summary>
        /// <value></value>
        public ReadOnlyCollection<LanguageTemplate> LanguagesList
        {
            get
            {
                // The language list is shared across the application, not copied per form.
                return Languages.LanguagesList;
            }
        }

        /// <summary>
        /// Gets the application version.
        /// </summary>
        /// <value></value>
        public string AppVersion
        {
            get
            {
                {
                    return AppVM.Instance.AppVersion.ToString();
                }
            }
        }

        /// <summary>
        /// Gets the height of form.
        /// </summary>
        /// <value></value>
        public int FormHeight
        {
            get
            {
                return _height;
            }
        }

        /// <summary>
        /// Gets the clip rectangle of form.
        /// </summary>
        /// <value></value>
        public System.Windows.Rect FormClipRectangle
        {
            get
            {
                // Clip width is fixed at 455, so it must match the form's layout width.
                return new System.Windows.Rect(0, 0, 455, FormHeight);
            }
        } 

        #endregion


        /// <summary>
        /// Gets and sets the selected language.
        /// </summary>
        /// <value></value>
        public LanguageTemplate SelectedLanguage
        {
            get
            {
                if (_selectedLanguage == null)
                {
                    // Loaded on first read from the saved language; GetLanguage gives the default
                    // language when it finds no match.
                    _selectedLanguage = Languages.GetLanguage(Config.Instance.activeLanguage);
                }
                return _selectedLanguage;
            }
            set
            {
                if (_selectedLanguage == value)
                {
                    return;
                }

                // Only the field changes, and no property change is raised. Nothing is stored
                // until Save is called.
                _selectedLanguage = value;
            }
        }

        /// <summary>
        /// Save changes.
        /// </summary>
        internal void Save()
        {
            // Writes only when the language actually changed.
            if (Config.Instance.activeLanguage != SelectedLanguage.ISOCode)
            {
                Config.Instance.activeLanguage = SelectedLanguage.ISOCode;
                Config.Instance.HasChanged = true;
                Config.Instance.Save();
            }
        }

        /// <summary>
        /// Links to site.
        /// </summary>
        /// <param name="uri">Uri.</param>
        internal void LinkToSiteExecuted(Uri uri)
        {
            if (uri == null)
            {
                return;
            }

            // Opens the link with the system's default handler for the URI.
            Process.Start(new System.Diagnostics.ProcessStartInfo(uri.AbsoluteUri));
        }
    }
}
