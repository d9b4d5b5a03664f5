using System.Windows.Controls;
using System.ComponentModel;

namespace Sytemex.Converter.UI.Controls
{
    /// <summary>
    /// Makes the vertical offset bindable: ScrollViewer's own VerticalOffset is read-only.
    /// </summary>
    public class ScrollViewerWithSetOffset : ScrollViewer, INotifyPropertyChanged
    {
        public ScrollViewerWithSetOffset()
        {

        }
        public void SetVerticalOffset(double value)
        {
            ScrollInfo.SetVerticalOffset(value);
        }

        public double ScrollVerticalOffset
        {
            get { return ScrollInfo.VerticalOffset; }
            set 
            {
                // Before the template is applied there is no ScrollInfo, so the value is dropped.
                if (ScrollInfo == null)
                    return;

                ScrollInfo.SetVerticalOffset(value); 
            }
        }

        //ScrollViewer.MouseWheelDown работает правильно только когда IsMouseOver 
        //в FileListForm и в FileSizeListForm появляются перекрывающие элементы, из-за чего экран просто прыгает вниз
        //поэтому я пишу свой  MouseWheel, дабы он прыгал на одно значение
        public void MouseWheel()
        {
            if (ScrollInfo == null)
                return;

            ScrollInfo.MouseWheelDown();
            // Raised by hand so that bindings on ScrollVerticalOffset see the offset the wheel
            // step produced.
            OnPropertyChanged("ScrollVerticalOffset");
        }
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
