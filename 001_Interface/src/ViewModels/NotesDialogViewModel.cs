/*
 * Lets the user edit a title and free-text notes in a modal dialog. The constructor seeds both
 * values, the setters change them with change notification, and Save or Cancel closes the dialog
 * through ModalDialog. The two commands differ only in the Canceled flag, so the edited text
 * remains in the properties either way. There is no validation, so any text, including empty or
 * null, is accepted.
 */
using System.Windows.Input;
using ModalDialog;
using Resources.Helpers;

namespace Interface.ViewModels
{
    public class NotesDialogViewModel : DialogViewModelBase
    {
        #region Fields

        private string _title;
        private string _notes;

        private ICommand _saveCommand;
        private ICommand _cancelCommand;

        #endregion

        #region Constructors

        /// <summary>
        /// Seeds the fields directly, so no change notification fires for the initial values.
        /// </summary>
        public NotesDialogViewModel(string title, string notes)
        {
            _title = title;
            _notes = notes;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Must be set before Save or Cancel runs, since both call Close on it.
        /// </summary>
        public IModalDialog ModalDialog { get; set; }

        public string Title
        {
            get { return _title; }
            set
            {
                // Only a real change to the text raises a notification.
                if (value != _title)
                {
                    _title = value;
                    NotifyDialogPropertiesChanged(nameof(Title));
                }
            }
        }

        public string Notes
        {
            get { return _notes; }
            set
            {
                if (value != _notes)
                {
                    _notes = value;
                    NotifyDialogPropertiesChanged(nameof(Notes));
                }
            }
        }

        #endregion

        #region Command Properties

        public ICommand SaveCommand
        {
            get
            {
                // Always executable, and closes without the Canceled flag.
                return _saveCommand ?? (_saveCommand = new RelayCommand(
                    param => { ModalDialog.Close(); },
                    param => true)
                );
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                // Passes Canceled: true, which is the only thing that separates it from
                // SaveCommand.
                return _cancelCommand ?? (_cancelCommand = new RelayCommand(
                    param => { ModalDialog.Close(Canceled: true); },
                    param => true)
                );
            }
        }

        #endregion
    }
}
