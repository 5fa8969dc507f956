using BusinessObjects;
using BusinessObjects.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Core.Interfaces
{
    /// <summary>
    /// The residential model: its parameters from the settings or the scenario rows, and its
    /// result tables.
    /// </summary>
    public interface IResReportService : IService<ResScenario>
    {
        void SetModelParameters(ICustomSettingsService customSettingsService, Dictionary<string, string> overrideSettings, out ModelParameters parameters, ReportType reportType);

        ObservableCollection<ResultTable> GenerateResultTable(ModelParameters parameters);

        void AssignOverrideSettingsForDefaultParameters(ICustomSettingsService customSettingsService, Dictionary<string, string> overrideSettings, out Dictionary<string, string> overrideSettingsForDefaultParameters, bool isDefaultReport);
    }

    /// <summary>
    /// The communal shower and bathroom model: its parameters and the Monte Carlo simulation.
    /// </summary>
    public interface ICsbReportService : IService<CsbScenario>
    {
        void SetModelParameters(ICustomSettingsService customSettingsService, Dictionary<string, string> overrideSettings, out ModelParameters parameters, ReportType reportType, bool parametersAreForComparisonOnly);

        void AssignOverrideSettingsForDefaultParameters(ICustomSettingsService customSettingsService, Dictionary<string, string> overrideSettings, out Dictionary<string, string> overrideSettingsForDefaultParameters);

        void RunMonteCarloSimulation(ModelParameters parameters, Action<double> updateUiProgressAction);
    }
}
