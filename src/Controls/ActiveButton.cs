/*
 * Button with a bindable IsActive flag, false by default; as a dependency property it can be set
 * through bindings, styles and triggers.
 */
namespace Sytemex.Converter.UI.Controls
{
    using System.Windows;
    using System.Windows.Controls;

    public class ActiveButton : Button
    {             
        public static readonly DependencyProperty IsActiveProperty = DependencyProperty.Register("IsActive", typeof(bool), typeof(ActiveButton), new PropertyMetadata(false));
        public bool IsActive
        {
            get { return (bool)GetValue(IsActiveProperty); }
            set { SetValue(IsActiveProperty, value); }
        }
    }
}
