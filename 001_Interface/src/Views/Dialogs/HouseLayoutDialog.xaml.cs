/*
 * Hosts the house layout view model as modal dialog content and binds the loaded XAML tree to it;
 * the host reference is supplied later through ModalDialog.
 */
using ModalDialog;
using System.Windows;
using System.Windows.Controls;
using Interface.ViewModels;

namespace Interface.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for HouseLayoutDialog.xaml
    /// </summary>
    public partial class HouseLayoutDialog : IModalDialogContent
    {
        public IModalDialog ModalDialog { get; set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="houseLayoutDialogViewModel">Data View Model.</param>
        public HouseLayoutDialog(HouseLayoutDialogViewModel houseLayoutDialogViewModel)
        {
            InitializeComponent();
            // A null view model leaves the bindings without a source, so they resolve to nothing.
            DataContext = houseLayoutDialogViewModel;
        }
    }
}
