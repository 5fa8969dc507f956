/*
 * Modal dialog content for the new scenario menu. Its XAML bindings read from the view model given
 * to the constructor.
 */
using System.Windows.Controls;
using ModalDialog;
using Interface.ViewModels;

namespace Interface.Views.Dialogs
{
	public partial class NewScenarioMenuDialog : UserControl, IModalDialogContent
	{
		/// <summary>
		/// Settable member required by IModalDialogContent.
		/// </summary>
		public IModalDialog ModalDialog { get; set; }

        public NewScenarioMenuDialog(NewScenarioMenuDialogViewModel newScenarioMenuDialogViewModel)
		{
			this.InitializeComponent();
            this.DataContext = newScenarioMenuDialogViewModel;
		}		
	}
}
