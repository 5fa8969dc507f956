/*
 * Modal dialog content for notes, bound to the notes view model supplied at construction.
 */
using System.Windows.Controls;
using ModalDialog;
using Interface.ViewModels;

namespace Interface.Views.Dialogs
{
	public partial class NotesDialog : UserControl, IModalDialogContent
	{
		public IModalDialog ModalDialog { get; set; }

        public NotesDialog( NotesDialogViewModel NotesDialogViewModel)
		{
			this.InitializeComponent();
            this.DataContext = NotesDialogViewModel;

		}

	}
}
