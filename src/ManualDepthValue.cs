/*
 * A dialog for choosing a depth value, either through ValueBox or by picking one image from a
 * stacked image collection. The Value property and the list selection keep each other in step
 * through two change handlers. The ShowDialog overload that takes arguments sets the crop
 * rectangle, the items and the starting value before the window opens.
 */
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;

namespace LytroCompatibleViewer
{
    /// <summary>
    /// Interaction logic for ManualDepthValue.xaml
    /// </summary>
    public partial class ManualDepthValue : Window
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(double), typeof(ManualDepthValue), new PropertyMetadata(OnValuePropertyChanged));
        public Rect CroppingRectangle
        {
            get { return (Rect)GetValue(CroppingRectangleProperty); }
            set { SetValue(CroppingRectangleProperty, value); }
        }
        public static readonly DependencyProperty CroppingRectangleProperty =
            DependencyProperty.Register("CroppingRectangle", typeof(Rect), typeof(ManualDepthValue), new PropertyMetadata(new Rect(0, 0, 1, 1)));
        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// When Value changes, this selects the image whose key is nearest the new value. Until
        /// ShowDialog has set _images, it does nothing.
        /// </summary>
        private static void OnValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var window = (ManualDepthValue)d;
            var newValue = (double)e.NewValue;
            if (window._images != null)
            {
                window.ImagesBox.SelectedIndex = window._images.GetNearestIndex(newValue);
            }
        }

        private StackedImageCollection _images;

        public ManualDepthValue()
        {
            this.InitializeComponent();
        }
        public bool? ShowDialog(double currentValue, StackedImageCollection images, Rect rectangle)
        {
            this.CroppingRectangle = rectangle;
            // The converter comes from the item template's resources. Its ScalingRect is set here,
            // before the items are assigned, so the list images are converted with this rectangle.
            var bitmapConverter = (CroppingBitmapConverter)ImagesBox.ItemTemplate.Resources["CroppingBitmapConverter"];
            bitmapConverter.ScalingRect = rectangle;

            ImagesBox.ItemsSource = _images = images;
            ImagesBox.UpdateLayout();

            // This runs after _images is assigned so the change handler can select the matching
            // image. If currentValue equals the present Value, no change fires and nothing is
            // selected.
            this.Value = currentValue;
            ValueBox.SelectAll();

            return ShowDialog();
        }

        private void OnImagesBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ImagesBox.SelectedIndex == -1 || _images == null)
            {
                return;
            }

            // The selected image's key is written back only when it maps to a different image than
            // the current Value. A typed value that already rounds to this image is therefore
            // kept, and the two handlers stop calling each other.
            var newValue = (double)ImagesBox.SelectedValue;
            if (_images.GetNearestIndex(newValue) != _images.GetNearestIndex(Value))
            {
                Value = _images.GetNearestKey(newValue);
            }
        }

        private void OnOKClicked(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the window and makes ShowDialog return true.
            this.DialogResult = true;
        }
    }
}
