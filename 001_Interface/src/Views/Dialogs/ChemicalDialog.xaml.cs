/*
 * Shows a chemical view model as content for a modal host; the view model becomes the binding
 * source of the loaded XAML, and the host reference is assigned through the public setter.
 */
using ModalDialog;
using System.Windows;
using System.Windows.Controls;
using Interface.ViewModels;

namespace Interface.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for ChemicalDialog.xaml
    /// </summary>
    public partial class ChemicalDialog : IModalDialogContent
    {
        public IModalDialog ModalDialog { get; set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="chemicalDialogViewModel">Data View Model.</param>
        public ChemicalDialog(ChemicalDialogViewModel chemicalDialogViewModel)
        {
            InitializeComponent();
            // Child elements inherit this DataContext, so every binding in the XAML reads from the
            // given view model.
            DataContext = chemicalDialogViewModel;
        }
    }
}
