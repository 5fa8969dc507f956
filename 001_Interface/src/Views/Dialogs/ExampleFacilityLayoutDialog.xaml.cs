/*
 * Modal dialog content for the example facility layout, bound to the view model that the caller
 * passes in.
 */
using System.Windows.Controls;
using ModalDialog;
using Interface.ViewModels;

namespace Interface.Views.Dialogs
{
	public partial class ExampleFacilityLayoutDialog : UserControl, IModalDialogContent
	{
		public IModalDialog ModalDialog { get; set; }

        public ExampleFacilityLayoutDialog(ExampleFacilityLayoutDialogViewModel exampleFacilityLayoutDialogViewModel)
		{
			// The XAML loads first, and then the view model becomes the DataContext for its
			// bindings.
			this.InitializeComponent();
            this.DataContext = exampleFacilityLayoutDialogViewModel;
		}
	}
}
