/*
 * Common base for the scenario tabs. It keeps the main window view model, the parent's
 * property-update callback and the pathway, and it defines what every tab must supply:
 * completeness, reset behaviour and the reset action. Setters in derived tabs call
 * NotifyTabPropertiesChanged, the single path that notifies the view, forwards the names to the
 * parent and recomputes IsCurrentTabComplete.
 */
using System;
using System.Windows;
using Resources;

namespace Interface.ViewModels
{
    public abstract class TabViewModelBase : ViewModelBase
    {
        protected MainWindowViewModel _mainWindowViewModel;
        protected Action<TabViewModelBase, string[]> _updateParentBindingProperties;
        protected Pathway _pathway;

        public enum Pathway
        {
            Residential,
            CommunalShowerOrBathroom
        }

        public abstract bool IsTabComplete();

        public abstract bool DoesResetButtonClearAll { get; }

        public abstract bool IsResetButtonEnabled { get; }

        public abstract Action ResetTab { get; }

        public TabViewModelBase(MainWindowViewModel mainWindowViewModel, Action<TabViewModelBase, string[]> UpdateParentBindingProperties, Pathway pathway)
        {
            _mainWindowViewModel = mainWindowViewModel;
            _updateParentBindingProperties = UpdateParentBindingProperties;
            _pathway = pathway;
        }

        #region Properties

        public bool IsResidentialPathway => _pathway == Pathway.Residential;
        public bool IsCsbPathway => _pathway == Pathway.CommunalShowerOrBathroom;

        public bool IsCurrentTabComplete { get; set; }

        #endregion

        #region Functions

        protected void UpdateIsCurrentTabComplete()
        {
            // The old value is kept so the notification is raised only when completeness actually
            // changes, for example from false to true.
            bool wasTabComplete = IsCurrentTabComplete;
            IsCurrentTabComplete = IsTabComplete();

            if(IsCurrentTabComplete != wasTabComplete)
            {
                NotifyPropertiesChanged(nameof(IsCurrentTabComplete));
            }
        }


        protected void NotifyTabPropertiesChanged(params string[] propertyNames)
        {
            NotifyPropertiesChanged(propertyNames);

            // The parent receives the same names, which lets derived tabs notify properties that
            // only the parent binds to.
            _updateParentBindingProperties.Invoke(this, propertyNames);

            // This runs last, after the setter has already stored its value, so IsTabComplete sees
            // the new state.
            UpdateIsCurrentTabComplete();
        }

        /// <summary>
        /// Notifies the View Model that the value given by the property name has changed
        /// </summary>
        /// <param name="propertyName">The name of the property to evaluate for updates.</param>
        public virtual void ChangeProperty(string propertyName)
        {

        }

        #endregion
    }
}
