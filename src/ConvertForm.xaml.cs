/*
 * Hosts the conversion screen: it creates its own view model with a reference to itself, places
 * the file list in panelWork and overlays stop and success message forms on MainGrid. StartConvert
 * shows the file list before the view model begins converting, and showing the file list again
 * clears whichever message overlay is up.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using System.Windows.Controls.Primitives;
using Sytemex.Converter.UI.ViewModel;
using System.Windows.Markup;

namespace Sytemex.Converter.UI
{
    public partial class ConvertForm : UserControl
    {
        private ConvertFormVM _viewModel;
        FileListForm _fileListForm;
        StopConvertMessageForm _stopMessageForm;
        ConvertSuccessfullMessageForm _successfullMessageForm;
        


        public ConvertForm()
        {            
            InitializeComponent();

            _viewModel = new ConvertFormVM(this);
            DataContext = _viewModel;
        }

        public void StartConvert()
        {
            ShowFileListForm();
            _viewModel.StartConvert();
        }

        public void ShowStopConvertMessage(StopConvertMessageForm stopMessageForm)
        {
            _stopMessageForm = stopMessageForm;
            MainGrid.Children.Add(_stopMessageForm);
        }
        public void ShowConvertSuccessfullMessage(ConvertSuccessfullMessageForm form)
        {
            _successfullMessageForm = form;
            MainGrid.Children.Add(_successfullMessageForm);
        }

        public void ShowFileListForm()
        {
            // Each overlay is removed only if it was shown and is still attached to the grid.
            if (_stopMessageForm != null && MainGrid.Children.Contains(_stopMessageForm))
            {
                MainGrid.Children.Remove(_stopMessageForm);
            }
            if (_successfullMessageForm != null && MainGrid.Children.Contains(_successfullMessageForm))
            {
                MainGrid.Children.Remove(_successfullMessageForm);
            }

            if (_fileListForm == null)
            {
                _fileListForm = new FileListForm();
            }

            // The single cached form is added only once; WPF does not let an element that already
            // has a parent panel be added again.
            if (!panelWork.Children.Contains(_fileListForm))
            {
                panelWork.Children.Add(_fileListForm);
            }
        }
    }
}
