/*
 * The content of a progress dialog: its message above a bar that runs from 0 to 1.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace ModalDialog.Dialogs
{
    public class Progress : UserControl
    {
        private readonly ProgressBar _progressBar;

        public Progress(string message)
        {
            _progressBar = new ProgressBar { Minimum = 0, Maximum = 1, Height = 18, Width = 320, Margin = new Thickness(0, 10, 0, 0) };
            var panel = new StackPanel();
            panel.Children.Add(new TextBlock { Text = message, TextWrapping = TextWrapping.Wrap, MaxWidth = 320 });
            panel.Children.Add(_progressBar);
            Content = panel;
        }

        /// <summary>
        /// Moves the bar to the fraction done (0 to 1). Callable from any thread.
        /// </summary>
        public void SetPercentComplete(double percentComplete)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(new Action(() => SetPercentComplete(percentComplete)));
                return;
            }
            _progressBar.Value = Math.Max(0, Math.Min(1, percentComplete));
        }
    }
}
