/*
 * Gives dialog view models one notification helper. NotifyDialogPropertiesChanged raises the named
 * properties, then the four availability flags, so controls bound to those flags refresh after
 * every edit.
 */
using System.Windows;
using Resources;
using Resources.Helpers;
using Business.Services;
using ModalDialog;
using Core;

namespace Interface.ViewModels
{
    public abstract class DialogViewModelBase : ViewModelBase
    {
        public DialogViewModelBase()
        {
        }

        protected void NotifyDialogPropertiesChanged(params string[] propertyNames)
        {
            NotifyPropertiesChanged(propertyNames);
            NotifyPropertyChanged("IsCancelAvailable");
            NotifyPropertyChanged("IsResetAvailable");
            NotifyPropertyChanged("IsSaveAvailable");
            NotifyPropertyChanged("IsDeleteAvailable");
        }


    }
}
