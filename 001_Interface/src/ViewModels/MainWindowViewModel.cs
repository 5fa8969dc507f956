/*
 * Holds the window's current screen and title, and is the single place screens are swapped.
 * Setting Screen always raises a change notification, so the window shows the new control. The
 * window starts on the Home screen, and view models navigate through GoToScreen and GoHome.
 */
using System.ComponentModel;
using System.Windows.Controls;
using BusinessObjects.Model;
using Core;
using ModalDialog;
using ModalDialog.Types;
using Resources;

namespace Interface.ViewModels
{
    public class MainWindowViewModel : ViewModelBase, IDataErrorInfo
    {       
        private string _applicationTitle;
        private UserControl _screen;

        public IModalDialogManager ModalDialogManager { get; private set; }

        public UserControl Screen
        {
            get
            {
                return _screen;
            }
            set
            {
                _screen = value;
                this.NotifyPropertyChanged("Screen");
            }
        }

        public string ApplicationTitle
        {
            get
            {
                return _applicationTitle;
            }
            set
            {
                _applicationTitle = value;
                this.NotifyPropertyChanged("ApplicationTitle");
            }
        }

        public MainWindowViewModel(IModalDialogManager modalDialogManager)
        {
            this.ModalDialogManager = modalDialogManager;
            // Home receives this instance so its commands can navigate and open dialogs through
            // it.
            this.Screen = new Views.Home(new HomeViewModel(this));
            this.ApplicationTitle = GlobalSettings.ApplicationTitle;
        }

        public void GoToScreen(UserControl screen)
        {
            this.Screen = screen;
            this.ApplicationTitle = GlobalSettings.ApplicationTitle;
        }

        public void GoHome()
        {
            // Unlike GoToScreen, this leaves ApplicationTitle unchanged.
            this.Screen = new Views.Home(new HomeViewModel(this));
        }
    }
}
