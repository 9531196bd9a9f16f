/*
 * Lets a ScrollViewer be panned by dragging its content with chosen mouse buttons, turned on
 * through an attached IsPanEnabled property. A matching press records a start point in content
 * coordinates in a read-only attached property. The change callback of that property captures the
 * mouse and hooks move and release handlers. Each move scrolls so the content follows the pointer.
 * Releasing the same button, or losing capture, unhooks the handlers and restores the cursor.
 */
using System.Diagnostics.Contracts;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using LytroCompatibleViewer;

namespace BrameTix.TheViewer
{
    public class ScrollBehavior
    {
        public static readonly DependencyProperty IsPanEnabledProperty =
            DependencyProperty.RegisterAttached("IsPanEnabled", typeof(bool), typeof(ScrollBehavior),
                new PropertyMetadata(OnIsPanEnabledChanged));

        /// <summary>
        /// A flags value tested against a bit built from the pressed MouseButton; its default is
        /// Middle.
        /// </summary>
        public static readonly DependencyProperty PanMouseButtonsProperty =
            DependencyProperty.RegisterAttached("PanMouseButtons", typeof(MouseButtons), typeof(ScrollBehavior),
                new PropertyMetadata(MouseButtons.Middle));

        /// <summary>
        /// Setting this key is what starts a pan, since its change callback hooks the handlers and
        /// takes capture.
        /// </summary>
        public static readonly DependencyPropertyKey PanStartPropertyKey =
            DependencyProperty.RegisterAttachedReadOnly("PanStart", typeof(Point), typeof(ScrollBehavior),
                new PropertyMetadata(OnPanStartChanged));

        public static readonly DependencyPropertyKey PanStartButtonPropertyKey =
            DependencyProperty.RegisterAttachedReadOnly("PanStartButton", typeof(MouseButton), typeof(ScrollBehavior),
                new PropertyMetadata());

        public static readonly DependencyProperty PanStartProperty = PanStartPropertyKey.DependencyProperty;
        public static readonly DependencyProperty PanStartButtonProperty = PanStartButtonPropertyKey.DependencyProperty;

        #region getters and setters

        public static bool GetIsPanEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsPanEnabledProperty);
        }

        public static void SetIsPanEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(IsPanEnabledProperty, value);
        }

        public static MouseButtons GetPanMouseButtons(DependencyObject obj)
        {
            return (MouseButtons)obj.GetValue(PanMouseButtonsProperty);
        }

        public static void SetPanMouseButtons(DependencyObject obj, MouseButtons value)
        {
            obj.SetValue(PanMouseButtonsProperty, value);
        }

        public static Point GetPanStart(DependencyObject obj)
        {
            return (Point)obj.GetValue(PanStartProperty);
        }

        public static void SetPanStart(DependencyObject obj, Point value)
        {
            obj.SetValue(PanStartPropertyKey, value);
        }

        public static MouseButton GetPanStartButton(DependencyObject obj)
        {
            return (MouseButton)obj.GetValue(PanStartButtonProperty);
        }

        public static void SetPanStartButton(DependencyObject obj, MouseButton value)
        {
            obj.SetValue(PanStartButtonPropertyKey, value);
        }

        #endregion

        private static void OnIsPanEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var viewer = d as ScrollViewer;
            if (viewer == null)
                return;

            if ((bool)e.NewValue)
                viewer.PreviewMouseDown += OnPreviewMouseDown;
            else
                viewer.PreviewMouseDown -= OnPreviewMouseDown;
        }

        /// <summary>
        /// Subscribes the move, release and lost-capture handlers, captures the mouse so moves
        /// outside the viewer still arrive, and shows the pan cursor.
        /// </summary>
        private static void OnPanStartChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var viewer = (ScrollViewer)d;
            viewer.PreviewMouseMove += OnPreviewMouseMove;
            viewer.PreviewMouseUp += OnPreviewMouseUp;
            viewer.CaptureMouse();
            viewer.LostMouseCapture += OnLostMouseCapture;
            viewer.Cursor = Cursors.ScrollAll;
        }

        private static void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var viewer = sender as ScrollViewer;
            if (viewer != null
                && GetPanMouseButtons(viewer).HasFlag((MouseButtons)(1 << (int)e.ChangedButton))
                && WasActuallyOnContent(viewer, e))
            {
                SetPanStartButton(viewer, e.ChangedButton);
                // Start is the press point plus the current offsets, in content coordinates.
                // Example: a press at (100,50) with HorizontalOffset 20 stores (120,50).
                var start = e.GetPosition(viewer) + new Vector(viewer.HorizontalOffset, viewer.VerticalOffset);
                // A dependency property raises no change callback when the value is unchanged.
                // Pressing again at the same content point would then never start the pan, so the
                // callback is called directly.
                if (GetPanStart(viewer) == start) OnPanStartChanged(viewer, default(DependencyPropertyChangedEventArgs));
                SetPanStart(viewer, start);
                e.Handled = true;
            }
        }

        private static void OnPreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            var viewer = sender as ScrollViewer;
            if (viewer != null && GetPanStartButton(viewer) == e.ChangedButton)
            {
                viewer.PreviewMouseMove -= OnPreviewMouseMove;
                viewer.PreviewMouseUp -= OnPreviewMouseUp;
                // Releasing capture raises LostMouseCapture, whose handler also unhooks itself.
                viewer.ReleaseMouseCapture();
                viewer.ClearValue(ScrollViewer.CursorProperty);
                e.Handled = true;
            }
        }

        private static void OnLostMouseCapture(object sender, MouseEventArgs e)
        {
            var viewer = (ScrollViewer)sender;
            viewer.PreviewMouseMove -= OnPreviewMouseMove;
            viewer.PreviewMouseUp -= OnPreviewMouseUp;
            viewer.LostMouseCapture -= OnLostMouseCapture;
            viewer.ClearValue(ScrollViewer.CursorProperty);
        }

        private static void OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            var viewer = sender as ScrollViewer;
            if (viewer != null)
            {
                var point = e.GetPosition(viewer);
                // The new offset is start minus the current pointer position. Continuing the
                // example, moving to (90,50) gives a delta of (30,0), so the view scrolls right by
                // 10 as the content follows the pointer left.
                var delta = GetPanStart(viewer) - point;
                viewer.ScrollToHorizontalOffset(delta.X);
                viewer.ScrollToVerticalOffset(delta.Y);
            }
        }

        /// <summary>
        /// Accepts only presses whose original source has the viewer itself as logical parent.
        /// Presses on deeper elements do not start a pan.
        /// </summary>
        private static bool WasActuallyOnContent(ScrollViewer viewer, MouseButtonEventArgs e)
        {
            var visual = e.OriginalSource as DependencyObject;
            return visual != null && LogicalTreeHelper.GetParent(visual) == viewer;
        }
    }
}
