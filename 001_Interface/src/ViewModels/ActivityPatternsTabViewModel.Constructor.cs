/*
 * Builds the activity-patterns tab's state during construction. It marks the object as loading,
 * takes the shared custom-settings service and creates its own scenario service, then raises
 * change notifications for the list properties. Defaults are assigned last, and only then is the
 * loading mark cleared.
 */
#region

using System;
using System.ComponentModel;
using Business;
using Business.Services;
#endregion

namespace Interface.ViewModels
{
    public partial class ActivityPatternsTabViewModel : TabViewModelBase, IDataErrorInfo
    {
        #region Constructor / initialization / termination stuff

        public ActivityPatternsTabViewModel(MainWindowViewModel mainWindowViewModel,
                                    Action<TabViewModelBase, string[]> UpdateParentBindingProperties,
                                    TabViewModelBase.Pathway pathway)
        : base(mainWindowViewModel, UpdateParentBindingProperties, pathway)
        {
            // The flag stays true through every notification and through AssignDefaultParameters,
            // so it marks all work done during construction.
            _isInitialLoad = true;
            // The settings service is one instance shared through ServiceManager, while each tab
            // gets its own scenario service.
            _customSettingsService = ServiceManager.Instance.SharedCustomSettingsService;
            _scenarioService = new ResScenarioService();

            // Notify UI of initial values
            ChangeProperty("ActivityTypeAndCompartmentList");
            ChangeProperty("TargetPersonList");

            // The loop counts 1 to NumberOfPersons inclusive, so 3 raises Person1, Person2 and
            // Person3 names, and zero raises none. The built strings must match the property names
            // exactly.
            for (int i = 1; i <= NumberOfPersons; i++)
            {
                ChangeProperty($"Person{i}PersonsHelpingWithBathList");
            }

            // Set defaults
            AssignDefaultParameters();

            _isInitialLoad = false;
        }
        #endregion
    }
}
