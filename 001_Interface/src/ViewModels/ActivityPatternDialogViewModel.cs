/*
 * Dialog view model holding only a settable modal dialog reference.
 */
using ModalDialog;

namespace Interface.ViewModels
{
    public class ActivityPatternDialogViewModel : DialogViewModelBase
    {
        public IModalDialog ModalDialog { get; set; }
    }
}
