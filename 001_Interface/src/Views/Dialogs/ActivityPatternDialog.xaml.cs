/*
 * Hosts the activity pattern diagram in a modal dialog and runs its hover popup and fixed header.
 * The constructor passes the scroll viewer, the drawing canvas and three mouse handlers to
 * ActivityPatternDiagram. Each time-slot polygon's string Tag holds a colour, a title and a time,
 * joined by the diagram's TagNewLineSeparator. Scrolling moves the top, legend and header canvases
 * down by the vertical offset, so they stay in view.
 */
using System.CodeDom.Compiler;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;
using Interface.Helpers;
using Interface.ViewModels;
using ModalDialog;
using Resources.Extensions;

namespace Interface.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for ActivityPatternDialog.xaml
    /// </summary>
    public partial class ActivityPatternDialog : IModalDialogContent
    {
        private readonly ActivityPatternDiagram _activityPatternDiagram;

        /// <summary>
        /// Gets or sets the <see cref="IModalDialog" />
        /// </summary>
        public IModalDialog ModalDialog { get; set; }

        public ActivityPatternDialog(ActivityPatternDialogViewModel activityPatternDialogViewModel)
        {
            InitializeComponent();
            DataContext = activityPatternDialogViewModel;
            // InitializeComponent must run first, because the named ScrollViewer and Canvas stay
            // null until the XAML is loaded.
            _activityPatternDiagram = new ActivityPatternDiagram(ScrollViewer, Canvas, TimeSlotMouseEnter, TimeSlotMouseLeave, TimeSlotMouseMove, 0);
        }

        private void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            Top.Margin = new Thickness(0, e.VerticalOffset, 0, 0);
            Legend.Margin = new Thickness(0, e.VerticalOffset, 0, 0);
            Header.Margin = new Thickness(0, e.VerticalOffset, 0, 0);
        }

        private void TimeSlotMouseEnter(object sender, MouseEventArgs e)
        {
            var timeSlot = (Polygon)sender;
            // Expects at least three parts, in order: hex colour, title, time.
            var tagParts = ((string)timeSlot.Tag).Split(new[] { _activityPatternDiagram.TagNewLineSeparator }, System.StringSplitOptions.None);
            Popup.Background = new SolidColorBrush().FromHex(tagParts[0]);
            PopupTitle.Text = tagParts[1];
            PopupTime.Text = tagParts[2];
            Popup.Visibility = Visibility.Visible;
        }

        private void TimeSlotMouseLeave(object sender, MouseEventArgs e)
        {
            Popup.Visibility = Visibility.Hidden;
        }

        private void TimeSlotMouseMove(object sender, MouseEventArgs e)
        {
            var mousePositionOnCanvas = e.GetPosition(Canvas);
            var mousePositionOnUserControl = e.GetPosition(UserControl);

            // Centres the popup on the pointer, then clamps its left edge to at least 120 and its
            // right edge to 5 short of the canvas edge; Min is applied last, so on a narrow canvas
            // the right limit wins.
            Canvas.SetLeft(Popup, System.Math.Min(System.Math.Max(mousePositionOnCanvas.X - Popup.ActualWidth / 2, 120), Canvas.ActualWidth - Popup.ActualWidth - 5));
            // When the pointer is more than 350 down the control, the popup sits above the
            // pointer; otherwise it sits below.
            Canvas.SetTop(Popup, mousePositionOnUserControl.Y > 350 ? mousePositionOnCanvas.Y - Popup.ActualHeight - 5 : mousePositionOnCanvas.Y + 5);
        }
    }
}
