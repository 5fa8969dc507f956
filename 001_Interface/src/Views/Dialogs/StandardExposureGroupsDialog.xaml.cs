/*
 * Displays the standard exposure groups view model as content for a modal host;
 * InitializeComponent builds the controls from the XAML, after which the view model becomes the
 * source for all their bindings.
 */
using ModalDialog;
using System.Windows;
using System.Windows.Controls;
using Interface.ViewModels;

namespace Interface.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for StandardExposureGroupsDialog.xaml
    /// </summary>
    public partial class StandardExposureGroupsDialog : IModalDialogContent
    {
        /// <summary>
        /// Left null by the constructor; only the public setter assigns it.
        /// </summary>
        public IModalDialog ModalDialog { get; set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="standardExposureGroupsDialogViewModel">Data View Model.</param>
        public StandardExposureGroupsDialog(StandardExposureGroupsDialogViewModel standardExposureGroupsDialogViewModel)
        {
            InitializeComponent();
            DataContext = standardExposureGroupsDialogViewModel;
        }
    }
}
