/*
 * Modal dialog content whose XAML bindings resolve against the airflows view model passed to its
 * constructor.
 */
using System.Windows.Controls;
using ModalDialog;
using Interface.ViewModels;

namespace Interface.Views.Dialogs
{
	public partial class AirflowsDialog : UserControl, IModalDialogContent
	{
		/// <summary>
		/// Settable member required by IModalDialogContent.
		/// </summary>
		public IModalDialog ModalDialog { get; set; }

        public AirflowsDialog(AirflowsDialogViewModel AirflowsDialogViewModel)
		{
			this.InitializeComponent();
            this.DataContext = AirflowsDialogViewModel;
		}
	}
}
