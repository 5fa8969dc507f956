/*
 * Sets scenario-wide values on ModelParameters: a state code looked up from the Site.StateId
 * setting, the simulation's time-step grid, and the parallelism used for Monte Carlo runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BusinessObjects;
using BusinessObjects.Model;
using Core.Interfaces;
using Business.Services;

namespace Business.ParameterAssignments
{
    public class GeneralParameterAssignments
    {
        public void SetStateName(ICustomSettingsService customSettingsService, Dictionary<string, string> overrideSettings,
            ModelParameters parameters)
        {
            LookupService _luService = new LookupService();

            var states = new System.Collections.ObjectModel.ObservableCollection<LookupValue>(_luService.LoadLookups("STATES"));
            var stateId = customSettingsService.GetCustomSetting<int?>("Site.StateId", overrideSettings);
            // The setting is read a second time for the null test; when set, StateName becomes the
            // LlCode of the STATES lookup whose LlId matches, and when unset it is an empty
            // string.
            parameters.StateName = customSettingsService.GetCustomSetting<int?>("Site.StateId", overrideSettings) != null
                ? states.FirstOrDefault(x => x.LlId == stateId).LlCode
                : string.Empty;
        }

        public void SetTimeSteps(ModelParameters parameters)
        {
            // The communal scenario uses 1 step per minute, giving TimeStep 1.0 and 1440 steps;
            // any other scenario uses 60, giving TimeStep 1/60 and 86400 steps, so both cover 1440
            // minutes.
            parameters.TimeStepsPerMinute = parameters.IsCommunalShowerBathroomScenario ? 1 : 60;
            parameters.TimeStep = 1.0 / parameters.TimeStepsPerMinute;
            parameters.NumberOfTimeSteps = (int)(1440.0 * parameters.TimeStepsPerMinute);
        }

        public void SetMonteCarloSimulationSettings(ICustomSettingsService customSettingsService, Dictionary<string, string> overrideSettings, ModelParameters parameters)
        {
            var maxDegreeOfParallelism = customSettingsService.GetCustomSetting<int?>("CsbSimulation.MaxDegreeOfParallelism", overrideSettings);
            // Without a setting, parallelism is one less than the processor count but at least 1;
            // for example, 8 processors give 7 and 1 processor gives 1.
            parameters.ParallelOptions = new ParallelOptions()
            {
                MaxDegreeOfParallelism = maxDegreeOfParallelism != null ? maxDegreeOfParallelism.Value : Math.Max(1, Environment.ProcessorCount - 1)
            };
        }
    }
}
