/*
 * Presents an exposure group view model inside a modal host. The constructor loads the XAML and
 * then makes the view model its binding source.
 */
using ModalDialog;
using System.Windows;
using System.Windows.Controls;
using Interface.ViewModels;

namespace Interface.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for ExposureGroupDialog.xaml
    /// </summary>
    public partial class ExposureGroupDialog : IModalDialogContent
    {
        /// <summary>
        /// Only the public setter fills this; the constructor leaves it null.
        /// </summary>
        public IModalDialog ModalDialog { get; set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="exposureGroupDialogViewModel">Data View Model.</param>
        public ExposureGroupDialog(ExposureGroupDialogViewModel exposureGroupDialogViewModel)
        {
            InitializeComponent();
            DataContext = exposureGroupDialogViewModel;
        }
    }
}
