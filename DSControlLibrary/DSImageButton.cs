/*
 * Defines a Button subclass that carries image settings as dependency properties: a brush for the
 * normal state, for mouse-over and for disabled, plus an orientation and an image width and
 * height. Nothing in the class reads these values. They take effect only through the style found
 * by the default style key set in the static constructor, whose template binds to them. Because
 * they are dependency properties, they can be set from XAML, bound, styled and animated.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DSControlLibrary
{
    public class DSImageButton : Button
    {
        /// <summary>
        /// The metadata argument is null, so there is no change callback and each property starts
        /// at its type default. The three brushes start as null, Orientation as Horizontal, and
        /// ImageWidth and ImageHeight as 0.
        /// </summary>
        public static readonly DependencyProperty ImageProperty = DependencyProperty.Register("Image", typeof(System.Windows.Media.Brush), typeof(DSImageButton), null);
        public static readonly DependencyProperty ImageMouseOverProperty = DependencyProperty.Register("ImageMouseOver", typeof(System.Windows.Media.Brush), typeof(DSImageButton), null);
        public static readonly DependencyProperty ImageDisabledProperty = DependencyProperty.Register("ImageDisabled", typeof(System.Windows.Media.Brush), typeof(DSImageButton), null);
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation", typeof(System.Windows.Controls.Orientation), typeof(DSImageButton), null);
        public static readonly DependencyProperty ImageWidthProperty = DependencyProperty.Register("ImageWidth", typeof(double), typeof(DSImageButton), null);
        public static readonly DependencyProperty ImageHeightProperty = DependencyProperty.Register("ImageHeight", typeof(double), typeof(DSImageButton), null);

        static DSImageButton()
        {
            // Makes WPF look up the theme style keyed by DSImageButton instead of Button's.
            // Without this, the plain Button template is used and the image properties are never
            // shown.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DSImageButton), new FrameworkPropertyMetadata(typeof(DSImageButton)));
        }

        public DSImageButton()
        {
        }

        /// <summary>
        /// Each wrapper only forwards to GetValue and SetValue. Bindings and styles go to the
        /// dependency property directly, so any logic added here would be skipped by them.
        /// </summary>
        public System.Windows.Media.Brush Image
        {
            get { return (System.Windows.Media.Brush)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }

        public System.Windows.Media.Brush ImageMouseOver
        {
            get { return (System.Windows.Media.Brush)GetValue(ImageMouseOverProperty); }
            set { SetValue(ImageMouseOverProperty, value); }
        }

        public System.Windows.Media.Brush ImageDisabled
        {
            get { return (System.Windows.Media.Brush)GetValue(ImageDisabledProperty); }
            set { SetValue(ImageDisabledProperty, value); }
        }

        public System.Windows.Controls.Orientation Orientation
        {
            get { return (System.Windows.Controls.Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }
        
        /// <summary>
        /// A width or height left at 0 is passed to the template as 0.
        /// </summary>
        public double ImageWidth
        {
            get { return (double)GetValue(ImageWidthProperty); }
            set { SetValue(ImageWidthProperty, value); }            
        }

        public double ImageHeight
        {
            get { return (double)GetValue(ImageHeightProperty); }
            set { SetValue(ImageHeightProperty, value); }
        }
    }
}
