using System.Windows;
using System.Windows.Input;
using BrameTix.TheViewer;

namespace LytroCompatibleViewer
{
    /// <summary>
    /// The data templates of the views (Views.xaml); passes the template events to their views.
    /// </summary>
    public partial class Views : ResourceDictionary
    {
        public Views()
        {
            this.InitializeComponent();
        }

        private void OnRefocusMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var view = (RefocusWebViewModel)((FrameworkElement)sender).DataContext;
            view.OnRefocusMouseLeftButtonDown(sender, e);
        }
    }
}
