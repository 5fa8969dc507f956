/*
 * Backs the resources page. Its one behavior is a command that returns the application to the home
 * screen through the main window model passed in.
 */
using Resources;
using Resources.Helpers;
using System.Windows.Input;

namespace Interface.ViewModels
{
    public class ResourcesViewModel : ViewModelBase, System.ComponentModel.IDataErrorInfo
    {
        private RelayCommand _homeCommand;

        private readonly MainWindowViewModel _mainWindowViewModel;

        public ResourcesViewModel(MainWindowViewModel mainWindowViewModel) => _mainWindowViewModel = mainWindowViewModel;

        /// <summary>
        /// The command is created on first access and reused, and it can always execute.
        /// </summary>
        public ICommand HomeCommand =>
            _homeCommand ?? (_homeCommand = new RelayCommand(param =>
                {
                    _mainWindowViewModel.GoHome();
                }, param => true));
    }
}
