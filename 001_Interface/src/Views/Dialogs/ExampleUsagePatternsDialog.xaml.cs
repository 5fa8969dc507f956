/*
 * Modal dialog content for example usage patterns. Its constructor loads the XAML and then binds
 * it to the supplied view model.
 */
using ModalDialog;
using Interface.ViewModels;
using System.Windows.Controls;

namespace Interface.Views.Dialogs
{
	public partial class ExampleUsagePatternsDialog : UserControl, IModalDialogContent
	{
		/// <summary>
		/// Settable member required by IModalDialogContent.
		/// </summary>
		public IModalDialog ModalDialog { get; set; }

        public ExampleUsagePatternsDialog(ExampleUsagePatternsDialogViewModel exampleUsagePatternsDialogViewModel)
		{
			this.InitializeComponent();
            this.DataContext = exampleUsagePatternsDialogViewModel;
		}		
	}
}
