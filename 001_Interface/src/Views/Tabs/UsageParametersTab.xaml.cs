/*
 * Code-behind for a WPF usage tab that normalizes time fields when a hours or minutes box loses
 * focus. The text goes through the Core cleaning extensions, and an entry that is already clean is
 * left untouched.
 */
using System.Windows;
using System.Windows.Controls;
using Core;


namespace Interface.Views.Tabs
{
    public partial class UsageParametersTab : System.Windows.Controls.UserControl
    {
        public UsageParametersTab() { InitializeComponent(); }

        private void HoursTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // A null cast here means the handler was attached to something other than a TextBox.
            var tb = sender as TextBox;
            var cleanedText = tb.Text.ToCleanHours();
            if (cleanedText != tb.Text) { tb.Text = cleanedText; }
        }

        private void MinutesTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            var tb = sender as TextBox;
            var cleanedText = tb.Text.ToCleanMinutes();
            if (cleanedText != tb.Text)
            {
                tb.Text = cleanedText;
            }
        }
    }
}
