/*
 * Keeps named text settings in an in-memory dictionary that is loaded from the database at
 * construction, serves typed reads from it, and writes changes back to the database after a quiet
 * period. Setters update the dictionary under the instance lock and restart a 5-second timer. When
 * the timer fires, or FlushSettingsToDatabase is called directly, the flush compares the
 * dictionary with the stored rows: it updates changed rows, deletes rows no longer in memory and
 * inserts new ones. Reads are layered: a caller-supplied override dictionary is checked before the
 * buffer, and an indexed name falls back to its unindexed form. Newlines are escaped on write and
 * restored on read. Two test helpers fill the buffer directly from scenario tables, bypassing the
 * setter and the timer.
 */
using BusinessObjects;
using BusinessObjects.Model;
using Business.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Timers;
using Core;
using Core.Interfaces;
using System.Data.Entity;

namespace Business.Services
{
    /// <summary>
    /// While the service runs, the dictionary is what every read sees. The database rows follow it
    /// only when a flush runs, either after the timer interval has passed since the last change or
    /// on an explicit call.
    /// </summary>
    public class CustomSettingsService : BaseService<CustomSetting>, ICustomSettingsService
    {
        //This Dictionary stores the custom settings data as it exists in memory.
        private readonly Dictionary<string, string> _buffer;
        //This Timer is used to trigger the flushing the in-memory data to the database.
        private readonly Timer _flushTimer;
        //The amount of time, in milliseconds, to wait before flushing the in-memory data to the database.
        private const int FlushTimerInterval = 5000;

        //We're using this String to stand for the newline character, so that we can store them in the database. When the data is
        //retrieved, any occurrence of this String is replaced with a newline again.
        private const string NewlineReplacement = "||NL||";

        /// <summary>
        /// The flag is passed unchanged to the base service. Stored rows are copied into the buffer
        /// with Dictionary.Add, so two rows with the same name throw ArgumentException here. Values
        /// are loaded still escaped, which is why the read path undoes the newline replacement.
        /// </summary>
        public CustomSettingsService(bool shouldOpenPersistentConnection) : base(shouldOpenPersistentConnection)
        {
            _buffer = new Dictionary<string, string>();

            // The Elapsed handler runs on a thread-pool thread, which is why the flush and the
            // setter share the instance lock.
            _flushTimer = new Timer { Interval = FlushTimerInterval };
            _flushTimer.Elapsed += FlushTimerElapsed;
            // The timer stays stopped until a setting actually changes, so a freshly built service
            // never flushes on its own.
            _flushTimer.Stop();

            //Load the existing in-memory buffer with any data that was stored in the database at last application close.
            GetAllReadOnly().Select(s => s).ToList().ForEach(s => _buffer.Add(s.Name, s.Value));
        }
       
        /// <summary>
        /// The parameterless form always asks the base for a persistent connection.
        /// </summary>
        public CustomSettingsService() : this(true) { }

        //*** All service methods are similar; if you need further documentation on a service method, see the
        //*** corresponding method in ICustomSettingsService.cs.

        #region Custom Settings Methods

        public bool IsPathwayResidential
        {
            // An empty or missing Pathway is written back as "res" through the setter before true
            // is returned. So the first read both reports residential and schedules a flush. Any
            // stored value other than "res", including "csb", reads as false.
            get
            {
                var pathwaySetting = GetCustomSetting<string>("Pathway");

                if (string.IsNullOrEmpty(pathwaySetting))
                {
                    IsPathwayResidential = true;
                    return true;
                }

                return pathwaySetting == "res";
            }
            // Only two values are ever written: true stores "res" and false stores "csb".
            set => SetCustomSetting("Pathway", value ? "res" : "csb");
        }

        #region HandleCustomSettings

        /// <summary>
        /// Raised by the timer after the interval; it does nothing but run the full flush.
        /// </summary>
        private void FlushTimerElapsed(object sender, ElapsedEventArgs e)
        {
            FlushSettingsToDatabase();
        }

        //** This method saves the in-memory data to the database. It and SetCustomSetting hold the
        //** service's lock, since the timer's flush runs on a pool thread while settings change.
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void FlushSettingsToDatabase()
        {
            // Stopping first cancels a pending tick when the flush is called directly. It also
            // stops the repeating timer from flushing again every 5 seconds when nothing has
            // changed.
            if (_flushTimer.Enabled)
            {
                _flushTimer.Stop();
            }

            //Run through the database data to add, update or remove any values.
            GetAllReadOnly().Select(s => s).ToList().ForEach(s =>
            {
                // A row that is still in memory but has a different value is rewritten. A row
                // whose value matches the buffer is left untouched.
                if (_buffer.ContainsKey(s.Name) && _buffer[s.Name] != s.Value)
                {
                    SaveCustomSettingToDatabase(s.Name, _buffer[s.Name]);
                }
                // A row whose name is no longer in the buffer is saved with null, which
                // SaveCustomSettingToDatabase turns into a delete.
                if (!_buffer.ContainsKey(s.Name))
                {
                    SaveCustomSettingToDatabase(s.Name, null);
                }
            });

            //Now run through the in-memory data just to make sure that any in-memory-only
            //data gets saved to the database.
            foreach (var bufferData in new Dictionary<string, string>(_buffer))
            {
                // The loop runs over a copy of the buffer, so it never enumerates the live
                // dictionary. Each key costs one lookup. Only names with no row are inserted,
                // because the first pass already handled existing rows. For example, a buffer of
                // {A, B} against rows {A} inserts B here.
                var databaseData = GetCustomSettingFromDatabase(bufferData.Key);

                if (databaseData == null)
                {
                    SaveCustomSettingToDatabase(bufferData.Key, bufferData.Value);
                }
            }
        }

        /// <summary>
        /// Returns the first stored row with this exact name, or null when none exists.
        /// </summary>
        private CustomSetting GetCustomSettingFromDatabase(string name)
        {
            return GetAllReadOnly().Where(s => s.Name == name)?.FirstOrDefault();
        }

        /// <summary>
        /// There are three outcomes. With no row and a non-empty value, a new row is inserted. With
        /// a row and a value that is empty or different, the row is deleted or overwritten. Any
        /// other case, including an equal value or no row and an empty value, writes nothing.
        /// </summary>
        private void SaveCustomSettingToDatabase(string name, string value)
        {
            var dbCustomSetting = GetCustomSettingFromDatabase(name);

            if (dbCustomSetting == null)
            {
                // Clearing a setting that was never stored needs no database work.
                if (!string.IsNullOrEmpty(value))
                {
                    dbCustomSetting = new CustomSetting
                    {
                        Name = name,
                        Value = value
                    };

                    // The entity is added and then explicitly marked Added before saving. A null
                    // result from Add is turned into an exception.
                    var result = DbContext.CustomSettings.Add(dbCustomSetting) ?? throw new Exception("DbContext.CustomSettings.Add() retured null.");
                    DbContext.Entry(dbCustomSetting).State = EntityState.Added;

                    // SaveChanges returns the number of entries written. Exactly one row is
                    // expected, and any other count raises an exception.
                    if (DbContext.SaveChanges() != 1)
                    {
                        throw new Exception("DbContext.SaveChanges() did not return 1.");
                    }
                }
            }
            else if (string.IsNullOrEmpty(value) || dbCustomSetting.Value != value)
            {
                // A tracked instance with the same name is detached first, so the fresh instance
                // below is not tracked alongside it.
                var localEntry = DbContext.Set<CustomSetting>().Local.FirstOrDefault(x => x.Name == name);
                if (localEntry != null)
                {
                    DbContext.Entry(localEntry).State = EntityState.Detached;
                }

                // A new instance carrying only the name and the new value is attached, instead of
                // editing the loaded row.
                dbCustomSetting = new CustomSetting
                {
                    Name = name,
                    Value = value
                };

                // An empty value marks the entity Deleted; otherwise every property is marked
                // Modified and overwritten.
                DbContext.Entry(dbCustomSetting).State = string.IsNullOrEmpty(value) ? EntityState.Deleted : EntityState.Modified;

                if (DbContext.SaveChanges() != 1)
                {
                    throw new Exception("DbContext.SaveChanges() did not return 1.");
                }
            }
        }

        #endregion

        #region GetCustomSetting
        
        private T GetCustomSetting<T>(string name, int? index, Dictionary<string, string> overrideSettings)
        {
            // Two keys are built: the combined key for an indexed lookup and the plain key used as
            // its fallback. When index is null both come from the same call.
            var combinedName = CustomSetting.SettingName(name, index);
            var nonCombinedName = CustomSetting.SettingName(name, null);

            string textValue;
            // The override dictionary wins over the buffer for the combined key, even when its
            // entry is empty. In that case the buffer's combined entry is not consulted.
            if (overrideSettings != null && overrideSettings.ContainsKey(combinedName))
            {
                textValue = overrideSettings[combinedName];
            }
            else if (_buffer.ContainsKey(combinedName))
            {
                textValue = _buffer[combinedName];
            }
            else
            {
                textValue = null;
            }

            //If the combined name wasn't found, use the non-combined one if there's an index.
            if (string.IsNullOrEmpty(textValue) && index != null)
            {
                // The fallback to the plain name happens only for indexed reads whose combined
                // value was missing or empty. The same override-before-buffer order applies here.
                if (overrideSettings != null && overrideSettings.ContainsKey(nonCombinedName))
                {
                    textValue = overrideSettings[nonCombinedName];
                }
                else if (_buffer.ContainsKey(nonCombinedName))
                {
                    textValue = _buffer[nonCombinedName];
                }
            }

            // Missing and empty values both yield default(T): for example 0 for int, false for
            // bool, and null for string or nullable types.
            if (string.IsNullOrEmpty(textValue))
            {
                return default(T);
            }

            var type = typeof(T);
            // Nullable targets are unwrapped, so a T of int? is converted as int and the boxed int
            // is then cast back to int?.
            type = Nullable.GetUnderlyingType(type) ?? type;

            //Restore the newline characters that were replaced before storing the value.
            textValue = textValue.Replace(NewlineReplacement, Environment.NewLine);

            if (type == typeof(int?))
            {
                var numValue = textValue == null ? (int?)null : textValue.ToValidNullableInt();
                return (T)Convert.ChangeType(numValue, type);
            }
            if (type == typeof(int))
            {
                var numValue = textValue.ToValidInt();
                return (T)Convert.ChangeType(numValue, type);
            }
            if (type == typeof(double?))
            {
                var numValue = textValue == null ? (double?)null : textValue.ToValidNullableDouble();
                return (T)Convert.ChangeType(numValue, type);
            }
            if (type == typeof(double))
            {
                var numValue = textValue.ToValidDouble();
                return (T)Convert.ChangeType(numValue, type);
            }
            // Convert.ChangeType handles every other type with the current culture. A string comes
            // back as is, and the "True" or "False" written by the bool setters parses back to
            // bool.
            return (T)Convert.ChangeType(textValue, type);
        }

        //The different overloads that allow for overriding custom settings and/or specifying an index.

        public T GetCustomSetting<T>(string name)
        {
            // With no index and no overrides, the plain name is read straight from the buffer.
            return GetCustomSetting<T>(name, null, null);
        }

        public T GetCustomSetting<T>(string name, int index)
        {
            return GetCustomSetting<T>(name, index, null);
        }

        public T GetCustomSetting<T>(string name, Dictionary<string, string> overrideSettings)
        {
            return GetCustomSetting<T>(name, null, overrideSettings);
        }

        public T GetCustomSetting<T>(string name, int index, Dictionary<string, string> overrideSettings)
        {
            // Casting to int? selects the private overload; without the cast this call would
            // resolve to itself.
            return GetCustomSetting<T>(name, (int?)index, overrideSettings);
        }

        #endregion

        #region SetCustomSetting

        /// <summary>
        /// MethodImplOptions.Synchronized locks the instance, the same lock FlushSettingsToDatabase
        /// takes. So a flush never sees a half-applied change.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void SetCustomSetting(string name, string value, int? index)
        {
            // The setting is stored under the combined name, so indexed values are separate
            // entries in the buffer and in the database.
            name = CustomSetting.SettingName(name, index);

            bool flushTimerShouldStart = false;

            //Replace the newline characters so that the value can be stored in the database.
            if (!string.IsNullOrEmpty(value))
            {
                // Escaping happens before the comparison below, so a value whose only difference
                // from the stored one is in newline form still compares correctly.
                value = value.Replace(Environment.NewLine, NewlineReplacement);
            }

            // A key already present is removed when the value is empty and replaced when the value
            // differs; an equal value is a no-op. A new key is added only when its value is
            // non-empty. Only these changes restart the timer.
            if (_buffer.ContainsKey(name))
            {
                if (string.IsNullOrEmpty(value))
                {
                    _buffer.Remove(name);
                    flushTimerShouldStart = true;
                }
                else if (value != _buffer[name])
                {
                    _buffer[name] = value;
                    flushTimerShouldStart = true;
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(value))
                {
                    _buffer.Add(name, value);
                    flushTimerShouldStart = true;
                }
            }

            //If we established that any in-memory data changed, restart the timer that triggers the data flushing.
            if (flushTimerShouldStart)
            {
                if (_flushTimer.Enabled)
                {
                    _flushTimer.Stop();
                }

                // Each change restarts the full 5-second countdown, so bursts are flushed once.
                // For example, changes at 0 s and 3 s lead to a single flush at about 8 s.
                _flushTimer.Start();
            }
        }

        //The different overloads for setting and/or specifying an index.

        public void SetCustomSetting(string name, string value)
        {
            // Passing a null index makes the name be stored in its plain, unindexed form.
            SetCustomSetting(name, value, null);
        }

        public void SetCustomSetting(string name, string value, int index)
        {
            // The cast routes to the private setter, as in the getter overloads.
            SetCustomSetting(name, value, (int?)index);
        }

        public void SetCustomSetting(string name, int value)
        {
            // The int is stored as its ToString text and read back through the int branch of the
            // getter.
            SetCustomSetting(name, value.ToString(), null);
        }

        public void SetCustomSetting(string name, int value, int index)
        {
            SetCustomSetting(name, value.ToString(), (int?)index);
        }

        public void SetCustomSetting(string name, int? value)
        {
            // A null int? clears the setting, because an empty value removes the key.
            SetCustomSetting(name, value == null ? null : value.ToString(), null);
        }

        public void SetCustomSetting(string name, int? value, int index)
        {
            SetCustomSetting(name, value == null ? null : value.ToString(), (int?)index);
        }

        public void SetCustomSetting(string name, double value)
        {
            // double.ToString uses the current culture, so the stored text follows that culture's
            // decimal separator.
            SetCustomSetting(name, value.ToString(), null);
        }

        public void SetCustomSetting(string name, double value, int index)
        {
            SetCustomSetting(name, value.ToString(), (int?)index);
        }

        public void SetCustomSetting(string name, double? value)
        {
            SetCustomSetting(name, value == null ? null : value.ToString(), null);
        }

        public void SetCustomSetting(string name, double? value, int index)
        {
            SetCustomSetting(name, value == null ? null : value.ToString(), (int?)index);
        }

        public void SetCustomSetting(string name, bool value)
        {
            // bool values are stored as "True" or "False", which Convert.ChangeType parses back.
            SetCustomSetting(name, value.ToString(), null);
        }

        public void SetCustomSetting(string name, bool value, int index)
        {
            SetCustomSetting(name, value.ToString(), (int?)index);
        }

        public void SetCustomSetting(string name, bool? value)
        {
            // A null bool? removes the setting rather than storing false.
            SetCustomSetting(name, value == null ? null : value.ToString(), null);
        }

        public void SetCustomSetting(string name, bool? value, int index)
        {
            SetCustomSetting(name, value == null ? null : value.ToString(), (int?)index);
        }

        public void SetCustomSetting<T>(string name, T value)
        {
            // Any other type is stored as its ToString text, and a null value removes the setting.
            SetCustomSetting(name, value?.ToString(), null);
        }

        public void SetCustomSetting<T>(string name, T value, int index)
        {
            SetCustomSetting(name, value?.ToString(), (int?)index);
        }

        #endregion

        /// <summary>
        /// Fills the buffer with the values a residential test run needs, writing straight into the
        /// dictionary with Add. So there is no newline escaping, no timer restart and no lock. Any
        /// key that is already present, for example one loaded from the database or set by an
        /// earlier call, throws ArgumentException.
        /// </summary>
        public void SetResCustomSettingsForTestFunctions(int scenarioId)
        {
            //Set the bare minimum of custom settings needed for a test run.
            _buffer.Add("ResSimulation.IsCustom", "true");

            // The scenario id must match a row; the person count read on the next line depends on
            // it.
            var scenario = DbContext.ResScenarios.FirstOrDefault(x => x.ScenarioId == scenarioId);
            _buffer.Add("HouseholdScenarios.NumberOfPersons", scenario.NoOfPersons.ToString());
            _buffer.Add("ResScenario.ScenarioId", scenarioId.ToString());

            _buffer.Add("ResScenario.IsBathroomDoorOpen", "false");
            _buffer.Add("ResScenario.IsFanOn", "false");

            // Takes the first house-details row, not one chosen by scenario.
            var houseDetails = DbContext.ResHouseDetails.FirstOrDefault();
            _buffer.Add("HouseInformation.NumberOfBathroomsWithShowers", scenario.NumberOfBathrooms.ToString());

            _buffer.Add("HouseInformation.AirExchangeRates.MainHouse", houseDetails.AirExchangeRateHouse.ToString());
            _buffer.Add("HouseInformation.AirExchangeRates.Bathroom1", houseDetails.AirExchangeRateBathroom.ToString());
            _buffer.Add("HouseInformation.AirExchangeRates.Shower1", houseDetails.AirExchangeRateShower.ToString());

            _buffer.Add("HouseInformation.CompartmentVolumes.MainHouse", houseDetails.VolumeHouse.ToString());
            _buffer.Add("HouseInformation.CompartmentVolumes.Bathroom1", houseDetails.VolumeBathroom.ToString());
            _buffer.Add("HouseInformation.CompartmentVolumes.Shower1", houseDetails.VolumeShower.ToString());

            // Second-bathroom rates and volumes reuse the same house values and are written only
            // when the scenario has exactly two bathrooms.
            if (scenario.NumberOfBathrooms == 2)
            {
                _buffer.Add("HouseInformation.AirExchangeRates.Bathroom2", houseDetails.AirExchangeRateBathroom.ToString());
                _buffer.Add("HouseInformation.AirExchangeRates.Shower2", houseDetails.AirExchangeRateShower.ToString());

                _buffer.Add("HouseInformation.CompartmentVolumes.Bathroom2", houseDetails.VolumeBathroom.ToString());
                _buffer.Add("HouseInformation.CompartmentVolumes.Shower2", houseDetails.VolumeShower.ToString());
            }


            _buffer.Add("HouseInformation.ClothesWasherLocation", "MAINHOUSE");

            // Per-bathroom keys are indexed from 0 up to one less than the bathroom count.
            for (int i = 0; i < scenario.NumberOfBathrooms; i++)
            {
                _buffer.Add("HouseInformation.BathtubAndShowerCombined[" + i + "]", "True");
                _buffer.Add("HouseInformation.ExhaustFanInBathroom[" + i + "]", "True");
            }



            // Appliance values come from the first row whose ScenarioType matches the scenario's;
            // that row must exist.
            var applianceDetails = DbContext.ResApplianceDetails.Where(x => x.ScenarioType == scenario.ScenarioType).FirstOrDefault();
            _buffer.Add("ApplicanceParameters.MainHouseCompartmentParameters.KitchenSinkDurationPerUse", applianceDetails.DurationKitchsink.ToString());
            _buffer.Add("ApplicanceParameters.MainHouseCompartmentParameters.KitchenSinkFlowRate", applianceDetails.FlowRateKitchsink.ToString());
            _buffer.Add("ApplicanceParameters.MainHouseCompartmentParameters.UtilitySinkVolumeUserPerPerson", applianceDetails.VolUtilitySink.ToString());

            _buffer.Add("ApplicanceParameters.ClothesWasherParameters.ClothesWasherCycleDuration", applianceDetails.DurationClothwash.ToString());
            _buffer.Add("ApplicanceParameters.ClothesWasherParameters.ClothesWasherVolumePerCycle", applianceDetails.VolClothwash.ToString());

            // The washer and dishwasher schedules are fixed single entries at index 0, independent
            // of the scenario.
            _buffer.Add("ApplicanceParameters.ClothesWasherSchedule.Am[0]", "False");
            _buffer.Add("ApplicanceParameters.ClothesWasherSchedule.Hours[0]", "7");
            _buffer.Add("ApplicanceParameters.ClothesWasherSchedule.Minutes[0]", "00");

            _buffer.Add("ApplicanceParameters.MainHouseCompartmentParameters.DishwasherCycleDuration", applianceDetails.DurationDishwash.ToString());
            _buffer.Add("ApplicanceParameters.MainHouseCompartmentParameters.DishwasherVolumePerCycle", applianceDetails.VolDishwash.ToString());

            _buffer.Add("ApplicanceParameters.DishwasherSchedule.Am[0]", "False");
            _buffer.Add("ApplicanceParameters.DishwasherSchedule.Hours[0]", "9");
            _buffer.Add("ApplicanceParameters.DishwasherSchedule.Minutes[0]", "00");

            for (int i = 0; i < scenario.NumberOfBathrooms; i++)
            {
                _buffer.Add("ApplicanceParameters.ShowerCompartmentParameters.ShowerFlowRate[" + i + "]", applianceDetails.FlowRateShower.ToString());

                _buffer.Add("ApplicanceParameters.BathroomCompartmentParameters.BathroomSinkDurationPerUse[" + i + "]", applianceDetails.DurationBathsink.ToString());
                _buffer.Add("ApplicanceParameters.BathroomCompartmentParameters.BathroomSinkFlowRate[" + i + "]", applianceDetails.FlowRateBathsink.ToString());
                _buffer.Add("ApplicanceParameters.BathroomCompartmentParameters.ToiletVolumePerFlush[" + i + "]", applianceDetails.VolToiletFlush.ToString());

                _buffer.Add("ApplicanceParameters.BathtubParameters.BathtubVolume[" + i + "]", applianceDetails.VolBathtub.ToString());

                _buffer.Add("ApplicanceParameters.ExhaustFanParameters.ExhaustFanFlowRate[" + i + "]", applianceDetails.FanExhaustRate.ToString());
            }



            _buffer.Add("ActivityPatterns.OtherInformation.MaximumBathroomVisits", "4");
            _buffer.Add("ActivityPatterns.OtherInformation.MaximumKitchenSinkUses", applianceDetails.MaxKitchenSinkUsesPerDay.ToString());

            _buffer.Add("ActivityPatterns.OtherInformation.TimeBetweenConsecutiveShowersOrBaths", "1");

            for (int i = 0; i < scenario.NumberOfBathrooms; i++)
            {
                // Each bathroom's end time is shifted by 10 minutes per index. For example, a
                // morning end of 420 minutes gives 420 for bathroom 0 and 430 for bathroom 1.
                // Element 0 of the conversion, with leading '0' characters trimmed, is stored as
                // the hours, and element 1 as the minutes.
                _buffer.Add("ActivityPatterns.ActivityEndTimes.Morning.Hours[" + i + "]", Calculators.CalculationHelpers.ConvertMinutesToTimeString(scenario.MorningActivityEndTime + (i * 10))[0].ToString().TrimStart(new char[] { '0' }));
                _buffer.Add("ActivityPatterns.ActivityEndTimes.Morning.Minutes[" + i + "]", Calculators.CalculationHelpers.ConvertMinutesToTimeString(scenario.MorningActivityEndTime + (i * 10))[1].ToString());

                _buffer.Add("ActivityPatterns.ActivityEndTimes.Evening.Hours[" + i + "]", Calculators.CalculationHelpers.ConvertMinutesToTimeString(scenario.EveningActivityEndTime + (i * 10))[0].ToString().TrimStart(new char[] { '0' }));
                _buffer.Add("ActivityPatterns.ActivityEndTimes.Evening.Minutes[" + i + "]", Calculators.CalculationHelpers.ConvertMinutesToTimeString(scenario.EveningActivityEndTime + (i * 10))[1].ToString());
            }

            var activityListGenerator = new Calculators.ActivityListGenerator();
            var activityListParameters = new ActivityListParameters();
            // The generator fills the per-period, per-person activity arrays used below. The
            // second shower compartment name is empty unless there are two bathrooms.
            activityListGenerator.AssignActivityDataFromScenario(activityListParameters, scenario, scenario.NumberOfBathrooms, "SHOWER1", scenario.NumberOfBathrooms == 2 ? "SHOWER2" : "");

            // People are counted from 1 to index the activity arrays, while the stored keys use
            // person - 1. So person 1 is written as [0].
            for (int person = 1; person <= scenario.NoOfPersons; person++)
            {
                var personSt = (person - 1).ToString();
                _buffer.Add("ActivityPatterns.People.IsHomeAllDay[" + personSt + "]", "True");

                // Index 0 of the activity arrays feeds the Morning keys, and index 1 feeds the
                // Evening keys further down.
                if (activityListParameters.HasActivity[0][person])
                {
                    string durationSt;
                    if (activityListParameters.ActivityType[0][person] == "Shower")
                    {
                        durationSt = scenario.ShowerDuration.ToString();
                    }
                    else if (activityListParameters.ActivityType[0][person] == "BathInTub")
                    {
                        durationSt = scenario.BathDuration.ToString();
                    }
                    else
                    {
                        // A duration of -999 is stored when the activity type is neither "Shower"
                        // nor "BathInTub".
                        durationSt = "-999";
                    }

                    _buffer.Add("ActivityPatterns.People.Morning.ActivityDuration[" + personSt + "]", durationSt);
                    _buffer.Add("ActivityPatterns.People.Morning.TimeInBathroomAfterActivity[" + personSt + "]", scenario.BathroomDurationAfterShowerOrBath.ToString());
                    _buffer.Add("ActivityPatterns.People.Morning.ActivityTypeAndCompartment[" + personSt + "]", activityListParameters.ActivityTypeAndCompartment[0][person]);
                }

                // A helper entry is written only when the helper number is positive; otherwise no
                // key exists and reads return default.
                if (activityListParameters.PersonHelpingWithBath[0][person] > 0)
                {
                    _buffer.Add("ActivityPatterns.People.Morning.PersonHelpingWithBath[" + personSt + "]", activityListParameters.PersonHelpingWithBath[0][person].ToString());
                }

                // The evening block repeats the morning rules, using index 1 of the same arrays.
                if (activityListParameters.HasActivity[1][person])
                {
                    string durationSt;
                    if (activityListParameters.ActivityType[1][person] == "Shower")
                    {
                        durationSt = scenario.ShowerDuration.ToString();
                    }
                    else if (activityListParameters.ActivityType[1][person] == "BathInTub")
                    {
                        durationSt = scenario.BathDuration.ToString();
                    }
                    else
                    {
                        durationSt = "-999";
                    }

                    _buffer.Add("ActivityPatterns.People.Evening.ActivityDuration[" + personSt + "]", durationSt);
                    _buffer.Add("ActivityPatterns.People.Evening.TimeInBathroomAfterActivity[" + personSt + "]", scenario.BathroomDurationAfterShowerOrBath.ToString());
                    _buffer.Add("ActivityPatterns.People.Evening.ActivityTypeAndCompartment[" + personSt + "]", activityListParameters.ActivityTypeAndCompartment[1][person]);
                }

                if (activityListParameters.PersonHelpingWithBath[1][person] > 0)
                {
                    _buffer.Add("ActivityPatterns.People.Evening.PersonHelpingWithBath[" + personSt + "]", activityListParameters.PersonHelpingWithBath[1][person].ToString());
                }
            }
        }

        /// <summary>
        /// Fills the buffer for a communal test run with Add, under the same rules as the
        /// residential helper: no escaping, no timer, and an exception on any duplicate key.
        /// </summary>
        public void SetCsbCustomSettingsForTestFunctions(int scenarioId, int noOfPersons, string casNumber)
        {
            _buffer.Add("CsbSimulation.IsCustom", "true");

            // The scenario must exist, because its BuildingType and HasCommunalShower are read
            // further down.
            var scenario = DbContext.CsbScenarios.FirstOrDefault(x => x.ScenarioId == scenarioId);
            _buffer.Add("CsbScenario.ScenarioId", scenarioId.ToString());

            // The person count comes from the argument, not from the scenario row.
            _buffer.Add("HouseholdScenarios.NumberOfPersons", noOfPersons.ToString());


            // All four lookups use the CAS number. Only the chemical row is required here; the
            // other three may be missing and only decide the exposure routes.
            var fractionalRelease = DbContext.FractionalReleases.FirstOrDefault(x => x.CASNumber == casNumber);
            var chemical = DbContext.Chemicals.FirstOrDefault(x => x.CASNumber == casNumber);
            var dermalCoefficient = DbContext.DermalCoefficients.FirstOrDefault(d => d.CASNumber == casNumber);
            var henrysLawConstant = DbContext.HenrysLawConstants.FirstOrDefault(x => x.CASNumber == casNumber);

            _buffer.Add("Contaminant.Name", chemical.ChemicalName);
            _buffer.Add("Contaminant.CasNumber", casNumber);

            // Inhalation counts as available when either a fractional-release row or a Henry's law
            // row exists; dermal needs a dermal-coefficient row. Neither gives "None".
            bool hasInhalation = fractionalRelease != null || henrysLawConstant != null;
            bool hasDermal = dermalCoefficient != null;
            string exposureRoutesAvailable;
            if (hasInhalation && hasDermal)
            {
                exposureRoutesAvailable = "Inhalation and Dermal";
            }
            else if (hasInhalation)
            {
                exposureRoutesAvailable = "Inhalation";
            }
            else if (hasDermal)
            {
                exposureRoutesAvailable = "Dermal";
            }
            else
            {
                exposureRoutesAvailable = "None";
            }
            _buffer.Add("Contaminant.ExposureRoutesAvailable", exposureRoutesAvailable);

            // Facility values come from the first row matching the scenario's building type, and
            // that row is also used for the usage parameters.
            var facilityDetails = DbContext.CsbFacilityDetails.Where(x => x.BuildingType == scenario.BuildingType).FirstOrDefault();
            _buffer.Add("FacilityInformation.AirExchangeRates.CommunalShowerOpen", facilityDetails.AirExchangeRateShowerOpen.ToString());
            _buffer.Add("FacilityInformation.AirExchangeRates.CommunalShowerClosed", facilityDetails.AirExchangeRateShowerClosed.ToString());
            _buffer.Add("FacilityInformation.AirExchangeRates.CommunalBathroomOpen", facilityDetails.AirExchangeRateBathroomOpen.ToString());
            _buffer.Add("FacilityInformation.AirExchangeRates.CommunalBathroomClosed", facilityDetails.AirExchangeRateBathroomClosed.ToString());



            // The appliance and activity-duration values below come from the first row of their
            // tables, whatever the scenario.
            var applianceDetails = DbContext.CsbApplianceDetails.FirstOrDefault();
            _buffer.Add("ApplicanceParameters.ShowerCompartmentParameters.ShowerFlowRate", applianceDetails.FlowRateShower.ToString());
            _buffer.Add("ApplicanceParameters.BathroomCompartmentParameters.BathroomSinkFlowRate", applianceDetails.FlowRateBathsink.ToString());
            _buffer.Add("ApplicanceParameters.BathroomCompartmentParameters.ToiletVolumePerFlush", applianceDetails.VolToiletFlush.ToString());



            var activityDurationDetails = DbContext.CsbActivityDurations.FirstOrDefault();
            _buffer.Add("CsbActivityDurationParameters.ShowerDurationMean", activityDurationDetails.ShowerDurationMean.ToString());
            _buffer.Add("CsbActivityDurationParameters.ShowerDurationStandardDeviation", activityDurationDetails.ShowerDurationStandardDeviation.ToString());
            _buffer.Add("CsbActivityDurationParameters.AverageTimeBeforeShower", activityDurationDetails.AverageTimeBeforeShower.ToString());
            _buffer.Add("CsbActivityDurationParameters.AverageTimeAfterShower", activityDurationDetails.AverageTimeAfterShower.ToString());
            _buffer.Add("CsbActivityDurationParameters.AverageTimeBathroomOnlyVisit", activityDurationDetails.AverageTimeBathroomOnlyVisit.ToString());
            _buffer.Add("CsbActivityDurationParameters.BathroomSinkDurationMean", activityDurationDetails.BathroomSinkDurationMean.ToString());
            _buffer.Add("CsbActivityDurationParameters.BathroomSinkDurationStandardDeviation", activityDurationDetails.BathroomSinkDurationStandardDeviation.ToString());



            _buffer.Add("CsbUsageParameters.AverageBathroomVisitsPerPerson", facilityDetails.AverageBathroomVisitsPerPerson.ToString());
            _buffer.Add("CsbUsageParameters.PercentOfPeopleTakingShowers", facilityDetails.PercentOfPeopleTakingShowers.ToString());


            _buffer.Add("CsbUsageParameters.OpenTime.Hours", Calculators.CalculationHelpers.ConvertMinutesToTimeString(facilityDetails.FacilityOpenTime)[0].ToString().TrimStart(new char[] { '0' }));
            _buffer.Add("CsbUsageParameters.OpenTime.Minutes", Calculators.CalculationHelpers.ConvertMinutesToTimeString(facilityDetails.FacilityOpenTime)[1].ToString());
            // Times are minutes since midnight, so 480 stores "True" and 1020 stores "False".
            _buffer.Add("CsbUsageParameters.OpenTime.Am", facilityDetails.FacilityOpenTime < 720 ? "True" : "False"); //12:00 PM == 720 minutes

            _buffer.Add("CsbUsageParameters.ClosedTime.Hours", Calculators.CalculationHelpers.ConvertMinutesToTimeString(facilityDetails.FacilityClosedTime)[0].ToString().TrimStart(new char[] { '0' }));
            _buffer.Add("CsbUsageParameters.ClosedTime.Minutes", Calculators.CalculationHelpers.ConvertMinutesToTimeString(facilityDetails.FacilityClosedTime)[1].ToString());
            _buffer.Add("CsbUsageParameters.ClosedTime.Am", facilityDetails.FacilityClosedTime < 720 ? "True" : "False"); //12:00 PM == 720 minutes


            // Volumes, appliance counts and air rates are computed from the person count, using
            // the code strings exactly as passed.
            var csbFacilityDataGenerator = new Calculators.CsbFacilityDataGenerator();
            _buffer.Add("FacilityInformation.CompartmentVolumes.CommunalShower", csbFacilityDataGenerator.GetCompartmentVolume(noOfPersons, "Vcs").ToString());
            _buffer.Add("FacilityInformation.CompartmentVolumes.CommunalBathroom", csbFacilityDataGenerator.GetCompartmentVolume(noOfPersons, "Vcb").ToString());

            _buffer.Add("FacilityInformation.NumberOfShowers", csbFacilityDataGenerator.GetApplianceCount(noOfPersons, "FACILITYSHOWER").ToString());
            _buffer.Add("FacilityInformation.NumberOfBathroomSinks", csbFacilityDataGenerator.GetApplianceCount(noOfPersons, "FACILITYBATHSINK").ToString());
            _buffer.Add("FacilityInformation.NumberOfToilets", csbFacilityDataGenerator.GetApplianceCount(noOfPersons, "FACILITYTOILET").ToString());

            // The supply and exhaust rates also depend on whether the scenario has a communal
            // shower.
            _buffer.Add("ApplicanceParameters.SupplyAirParameters.OutdoorAirSupplyRate", csbFacilityDataGenerator.GetAirExhaustOrSupplyRate(noOfPersons, "OASR", scenario.HasCommunalShower).ToString());

            _buffer.Add("ApplicanceParameters.ExhaustFanParameters.CommunalBathroomTotalExhaustRate", csbFacilityDataGenerator.GetAirExhaustOrSupplyRate(noOfPersons, "CBTER", scenario.HasCommunalShower).ToString());
            _buffer.Add("ApplicanceParameters.ExhaustFanParameters.CommunalShowerTotalExhaustRate", csbFacilityDataGenerator.GetAirExhaustOrSupplyRate(noOfPersons, "CSTER", scenario.HasCommunalShower).ToString());
        }

        #endregion
    }
}
