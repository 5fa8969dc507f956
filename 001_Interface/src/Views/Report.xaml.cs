/*
 * Displays the generated report: the generator's XAML builder writes the report into the flow
 * document when the screen first loads, and the view model gets the generator's titles and file
 * name for its export commands.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Interface.Helpers;
using Interface.Helpers.Report;
using Interface.ViewModels;

namespace Interface.Views
{
    /// <summary>
    /// Interaction logic for Report.xaml
    /// </summary>
    public partial class Report : UserControl
    {
        private readonly ReportGeneratorBase _reportGenerator;

        /// <summary>
        /// Loaded can fire again when the control re-enters the visual tree, so the report is
        /// written only once.
        /// </summary>
        private bool _hasLoaded;

        public Report(ReportViewModel model, ReportGeneratorBase reportGenerator)
        {
            InitializeComponent();
            _reportGenerator = reportGenerator;
            model.Title = reportGenerator.Title;
            model.Subtitle1 = reportGenerator.Subtitle1;
            model.Subtitle2 = reportGenerator.Subtitle2;
            model.Filename = reportGenerator.GeneratedFilename;
            DataContext = model;
            model.UIAction = x => Dispatcher.BeginInvoke(new Action(() => x()));
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (!_hasLoaded)
            {
                _reportGenerator.Builder.OutputReport(ReportContent);
                XamlFixer.AdjustDisplayedXaml(ReportContent);
                _hasLoaded = true;
            }
        }
    }
}
