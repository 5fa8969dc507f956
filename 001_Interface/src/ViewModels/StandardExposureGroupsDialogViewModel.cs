/*
 * Builds the list of standard age group descriptions shown for the current scenario's building
 * type. It reads the scenario id from the shared settings and loads that scenario through
 * CsbScenarioService. It then walks every AgeGroup in the service's DbContext, keeping only those
 * whose description appears in the fixed list for the building type. Kept groups are copied, and
 * their descriptions pass through SetEmDashes before being published once through
 * AgeGroupsDescriptions. Nothing recalculates the list after construction.
 */
using Business.Services;
using BusinessObjects.Model;
using Core;
using ModalDialog;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Interface.ViewModels
{
    public class StandardExposureGroupsDialogViewModel : DialogViewModelBase
    {
        #region Fields

        private readonly CustomSettingsService _customSettingsService;

        private readonly CsbScenarioService _csbScenarioService;

        private List<string> _ageGroupDescriptions;
        #endregion

        #region Constructors

        public StandardExposureGroupsDialogViewModel()
        {
            _customSettingsService = ServiceManager.Instance.SharedCustomSettingsService;

            // A new service instance is created here rather than taken from ServiceManager, and
            // its DbContext supplies the age groups below.
            _csbScenarioService = new CsbScenarioService();

            int scenarioId = _customSettingsService.GetCustomSetting<int>("CsbScenario.ScenarioId");
            // The scenario is first dereferenced inside the loop, so a null result throws only
            // when the age group table has at least one row.
            CsbScenario scenario = _csbScenarioService.Get(scenarioId);

            // sub-lists of AgeGroup.AgeGroupDescription...
            string[] childAndAdultGroupDescriptions = new string[]
                {"Birth to < 1 year", "1 to < 2 years", "2 to < 6 years", "6 to < 11 years", "11 to < 16 years", "16 to < 21 years", "Adult", "Pregnant & breastfeeding women"};
            // Descriptions must match the stored AgeGroupDescription text exactly, because
            // Contains compares the whole string.
            string[] officeGroupDescriptions = new string[]
                {"Full-time worker", "Part-time worker"};
            string[] daycareGroupDescriptions = new string[]
                {"Birth to < 1 year", "1 to < 2 years", "2 to < 6 years", "Full-time worker", "Part-time worker"};
            string[] schoolGroupDescriptions = new string[]
                {"Pre-Kindergarten (3 to < 5 years)", "Kindergarten (5 to < 6 years)", "Elementary school 1st - 5th grades (6 to < 11 years)", "Middle school 6th - 8th grades (11 to < 14 years)",
             "High school 9th - 10th grades (14 to < 16 years)", "High school 11th - 12th grades (16 to < 18 years)", "Full-time educator", "Part-time educator", "Full-time worker", "Part-time worker"};

            // create the list of AgeGroup objects...
            List<AgeGroup> listOfAgeGroup = new List<AgeGroup>();
            // Output order follows the database enumeration, not the order of the arrays above.
            // Two rows with the same matching description would both be listed.
            foreach (AgeGroup ag in _csbScenarioService.DbContext.AgeGroups)
            {
                // The building type is matched case-sensitively. Any value other than "School",
                // "Daycare" or "Office", including null, falls to the child and adult list.
                switch (scenario.BuildingType)
                {
                    case "School":
                        if (schoolGroupDescriptions.Contains(ag.AgeGroupDescription))
                        {
                            // Adds a copy made by the AgeGroup constructor rather than the entity
                            // taken from the DbContext.
                            listOfAgeGroup.Add(new AgeGroup(ag));
                        }
                        break;
                    case "Daycare":
                        if (daycareGroupDescriptions.Contains(ag.AgeGroupDescription))
                        {
                            listOfAgeGroup.Add(new AgeGroup(ag));
                        }
                        break;
                    case "Office":
                        if (officeGroupDescriptions.Contains(ag.AgeGroupDescription))
                        {
                            listOfAgeGroup.Add(new AgeGroup(ag));
                        }
                        break;
                    default:
                        if (childAndAdultGroupDescriptions.Contains(ag.AgeGroupDescription))
                        {
                            listOfAgeGroup.Add(new AgeGroup(ag));
                        }
                        break;
                }
            }

            // now create the public list of string that goes to the UI...
            List<string> listOfAgeGroupsDescriptions = new List<string>();
            foreach (AgeGroup eg in listOfAgeGroup)
            {
                // The dash conversion only changes the displayed strings, so they may no longer
                // equal the stored descriptions.
                listOfAgeGroupsDescriptions.Add(eg.AgeGroupDescription.SetEmDashes());
            }

            this.AgeGroupsDescriptions = listOfAgeGroupsDescriptions;
        }
        #endregion

        #region Properties

        public IModalDialog ModalDialog { get; set; }

        public List<string> AgeGroupsDescriptions
        {
            get
            {
                return _ageGroupDescriptions;
            }
            // Notifies on every assignment, even when the same list is assigned again.
            set
            {
                _ageGroupDescriptions = value;
                NotifyDialogPropertiesChanged(nameof(AgeGroupsDescriptions));
            }
        }

        #endregion
    }
}
