/*
 * Code-behind for a WPF tab that tidies hour and minute entries when a text box loses focus. It
 * runs the text through the Core ToCleanHours or ToCleanMinutes extension and writes the result
 * back only when it differs from the entry.
 */
using System.Windows;
using System.Windows.Controls;
using Core;

namespace Interface.Views.Tabs
{
    public partial class ResApplianceParametersTab : System.Windows.Controls.UserControl
    {
        public ResApplianceParametersTab() { InitializeComponent(); }
        private void HoursTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // The handler must be wired only to TextBox controls.
            var tb = sender as TextBox;
            var cleanedText = tb.Text.ToCleanHours();
            if (cleanedText != tb.Text){ tb.Text = cleanedText;}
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
