/*
 * View model for the conversion screen. It switches between the stop button and the
 * return-to-file-list button and forwards the user's actions to the FilesController singleton. It
 * also ties application closing to the stop flow: a close request pauses conversion, blocks
 * closing and shows the stop dialog, and the flag set at that point decides whether
 * ExitFromConvert then exits the app. A completion event from the controller shows the success
 * message, and both message forms receive this view model.
 */
using System;

using System.Windows;
using System.Windows.Input;

using Sytemex.Converter.UI.Model;


namespace Sytemex.Converter.UI.ViewModel
{
    /// <summary>
    /// ViewModel of Convert Form.
    /// </summary>
    public class ConvertFormVM : ViewModelBase
    {

        private ConvertForm _convertForm;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConvertFormVM"/> class.
        /// </summary>
        /// <param name="convertForm">The convert form.</param>
        public ConvertFormVM(ConvertForm convertForm)
        {
            // Only sets visibility properties, so it runs safely before the form is assigned.
            ShowStopConvertButton();  
            _convertForm = convertForm;

            FilesController.Instance.EndConverted += new EventHandler<EventArgs>(Instance_EndConverted);
            FilesController.Instance.OnJoined += new EventHandler(Instance_OnJoined);
            AppVM.Instance.OnClosing += new EventHandler(Instance_OnClosing);
        }

        /// <summary>
        /// Set only when a close request triggered the stop. ExitFromConvert reads it, and
        /// ContinueConvert clears it so that a later manual stop does not exit.
        /// </summary>
        private bool _shouldCloseOnConvertStop = false;

        private void Instance_OnClosing(object sender, EventArgs e)
        {
            _shouldCloseOnConvertStop = true;
            // CanClose stays false until ContinueConvert or ExitFromConvert sets it back to true.
            AppVM.Instance.CanClose = false;
            StopConvert();
        }
               
        private void Instance_OnJoined(object sender, EventArgs e)
        {
        }

        private System.Windows.Visibility _buttonStopConvertVisibility;
        private void ShowStopConvertButton()
        {
            ButtonStopConvertVisibility = Visibility.Visible;
            ButtonReturnToFileListVisibility = Visibility.Hidden;
        }
        private void ShowReturnToFileListForConvertButton()
        {
            ButtonStopConvertVisibility = Visibility.Hidden;
            ButtonReturnToFileListVisibility = Visibility.Visible;
        }
        public Visibility ButtonStopConvertVisibility
        {
            get
            {
                return _buttonStopConvertVisibility;
            }
            set
            {
                // Returning on an equal value makes PropertyChanged fire only on a real change.
                if (_buttonStopConvertVisibility == value)
                    return;
                _buttonStopConvertVisibility = value;
                OnPropertyChanged("ButtonStopConvertVisibility");
            }
        }
        /// <summary>
        /// Starts hidden, while the constructor makes the stop button visible.
        /// </summary>
        private Visibility _buttonReturnToFileListVisibility=System.Windows.Visibility.Hidden;

        public Visibility ButtonReturnToFileListVisibility
        {
            get
            {
                return _buttonReturnToFileListVisibility;
            }
            set
            {
                if (_buttonReturnToFileListVisibility == value)
                    return;
                _buttonReturnToFileListVisibility = value;
                OnPropertyChanged("ButtonReturnToFileListVisibility");
            }
        }


        /// <summary>
        /// Gets the stop convert command.
        /// </summary>
        /// <value></value>
        public ICommand StopConvertCommand
        {
            get
            {
                return Commands.GetOrCreateCommand(() => this.StopConvertCommand, StopConvert);
            }
        }
        private void StopConvert()
        {
            // Conversion pauses before the dialog appears. If no form was given, the pause still
            // happens but no dialog is shown.
            FilesController.Instance.ConvertPause();

            StopConvertMessageForm stopConvertMessageForm = new StopConvertMessageForm(this);
            if (_convertForm == null)
                return;
            _convertForm.ShowStopConvertMessage(stopConvertMessageForm);
        }
        public ICommand ReturnToFileListCommand
        {
            get
            {
                return Commands.GetOrCreateCommand(() => this.ReturnToFileListCommand, ReturnToFileList);
            }
        }
        private void ReturnToFileList()
        {
            // Resets the controller's conversion state before switching the app back to the file
            // list.
            FilesController.Instance.ResetConvert();
            AppVM.Instance.ShowFileListToConvert();
        }
        internal void StartConvert()
        {
            ShowStopConvertButton();  
            FilesController.Instance.StartConvert();
        }
        internal void ContinueConvert()
        {
            ShowStopConvertButton();
            _convertForm.ShowFileListForm();
            FilesController.Instance.ConvertContinue();
            // Clearing the flag and restoring CanClose means a declined close leaves the app
            // running normally.
            _shouldCloseOnConvertStop = false;
            AppVM.Instance.CanClose = true;
        }
        internal void ExitFromConvert()
        {
            // CanClose is restored before the optional Exit below, and also when the stop was
            // manual.
            AppVM.Instance.CanClose = true;
            ShowReturnToFileListForConvertButton();
            _convertForm.ShowFileListForm();
            // The controller is told to stop only after the buttons and form are switched back.
            FilesController.Instance.ConvertStop();
            if (_shouldCloseOnConvertStop)
            {
                AppVM.Instance.Exit();
            }
        }

        void Instance_EndConverted(object sender, EventArgs e)
        {
            ConvertCompleted();
        }
        private void ConvertCompleted()
        {
            // The message form is created even when there is no form to show it in; in that case
            // nothing is displayed.
            ConvertSuccessfullMessageForm convertFormForSuccess = new ConvertSuccessfullMessageForm(this);
            if (_convertForm == null)
                return;
            _convertForm.ShowConvertSuccessfullMessage(convertFormForSuccess);
        }
        internal void SuccessfullClick()
        {
            ShowReturnToFileListForConvertButton();
            _convertForm.ShowFileListForm();
            // After a successful run, the result folder is opened instead of resetting the
            // conversion.
            FilesController.Instance.OpenResultFolder();
        }
        internal void BackToListClick()
        {
            ShowReturnToFileListForConvertButton();
            _convertForm.ShowFileListForm();
            // Unlike SuccessfullClick, this path also resets the conversion and navigates to the
            // file list through ReturnToFileList.
            ReturnToFileList();
        }
    }
}
