using System;
using System.Windows;
using System.Windows.Media.Imaging;
using ELTADEX.Optics.LightField.Lytro.IO;

namespace BrameTix.TheViewer
{
    public class CrossEyeWebViewModel : ComponentViewModel
    {
        #region ----- D E P E N D E N C Y   P R O P E R T I E S -----
        /// <summary>
        /// Dependency property for <see cref="CrossEyeWebViewModel.LeftImage" />.
        /// </summary>
        public static readonly DependencyProperty LeftImageProperty =
            DependencyProperty.Register(
                "LeftImage",
                typeof(BitmapSource),
                typeof(CrossEyeWebViewModel),
                new PropertyMetadata(OnContentCriticalPropertyChanged));

        /// <summary>
        /// Dependency property for <see cref="CrossEyeWebViewModel.RightImage" />.
        /// </summary>
        public static readonly DependencyProperty RightImageProperty =
            DependencyProperty.Register(
                "RightImage",
                typeof(BitmapSource),
                typeof(CrossEyeWebViewModel),
                new PropertyMetadata(OnContentCriticalPropertyChanged));
        #endregion

        #region ----- P R O P E R T I E S -----
        public override string Name {
            get { return "Cross Eye"; }
        }

        /// <summary>
        /// Gets or sets the <see cref="BitmapSource" /> shown on the left side.
        /// </summary>
        public BitmapSource LeftImage {
            get { return (BitmapSource)GetValue(LeftImageProperty); }
            set { SetValue(LeftImageProperty, value); }
        }

        /// <summary>
        /// Gets or sets the <see cref="BitmapSource" /> shown on the right side.
        /// </summary>
        public BitmapSource RightImage {
            get { return (BitmapSource)GetValue(RightImageProperty); }
            set { SetValue(RightImageProperty, value); }
        }
        #endregion

        #region ----- M E T H O D S -----
        /// <summary>
        /// Loads the web cross eye panel with metadata from a given <see cref="LightFieldComponent" />
        /// and <see cref="LightFieldPackage" />; the images come from the parallax panel instead.
        /// </summary>
        /// <param name="component">the <see cref="LightFieldComponent" /> to do work with</param>
        /// <param name="package">the <see cref="LightFieldPackage" /> to load</param>
        public override void Load(
            LightFieldComponent component, LightFieldPackage package)
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
