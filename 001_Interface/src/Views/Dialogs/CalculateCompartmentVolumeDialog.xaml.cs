/*
 * Wraps a compartment-volume view model in a view that a modal host can display. The constructor
 * loads the XAML and binds it to the view model, and the host reference is supplied afterwards
 * through ModalDialog.
 */
using ModalDialog;
using System.Windows;
using System.Windows.Controls;
using Interface.ViewModels;

namespace Interface.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for CalculateCompartmentVolumeDialog.xaml
    /// </summary>
    public partial class CalculateCompartmentVolumeDialog : IModalDialogContent
    {
        /// <summary>
        /// The constructor does not set this, so it stays null until someone assigns it.
        /// </summary>
        public IModalDialog ModalDialog { get; set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="calculateCompartmentVolumeDialogViewModel">Data View Model.</param>
        public CalculateCompartmentVolumeDialog(CalculateCompartmentVolumeDialogViewModel calculateCompartmentVolumeDialogViewModel)
        {
            InitializeComponent();
            DataContext = calculateCompartmentVolumeDialogViewModel;
        }
    }
}
