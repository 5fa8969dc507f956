-- The template scenario database: its schema and the rows a new scenario starts with.
-- The build runs this script into Database/DatabaseTemplate.showermodel (see Data.csproj).
-- Units follow the code that reads each column: volumes in m3 (house) or L (appliances),
-- flow rates in L/min, durations and clock times in minutes (clock times after midnight),
-- air exchange rates per hour, body weight in kg, surface areas in cm2, breathing rates in
-- L/min, Henry's law constants dimensionless (air/water), permeability coefficients in cm/h.

-- ---------------------------------------------------------------------------------------------
-- Schema (table and column names as Entity Framework maps the entities)
-- ---------------------------------------------------------------------------------------------

CREATE TABLE "AgeGroups" ("AgeGroupId" INTEGER PRIMARY KEY, "AgeGroupDescription" TEXT, "TotalBodySurfaceArea" DECIMAL, "BodyWeight" DECIMAL, "DailyBreathingRate" DECIMAL, "ShowerBathroomBreathingRate" DECIMAL, "HandSurfaceArea" DECIMAL, "CreatedDate" DATETIME, "UpdatedDate" DATETIME);
CREATE TABLE "Chemicals" ("ChemicalId" INTEGER PRIMARY KEY, "ChemicalName" TEXT, "CustomChemicalName" TEXT, "CASNumber" TEXT, "CustomCASNumber" TEXT, "MolecularWeight" REAL, "CustomMolecularWeight" REAL, "ChemicalType" TEXT, "CustomChemicalType" TEXT, "IsCustom" BOOLEAN NOT NULL, "IsInPHAST" BOOLEAN NOT NULL, "CreatedDate" DATETIME NOT NULL, "UpdatedDate" TEXT);
CREATE TABLE "ChemicalSynonyms" ("ChemicalSynonymId" INTEGER PRIMARY KEY, "CASNumber" TEXT, "Synonym" TEXT, "CreatedDate" DATETIME NOT NULL, "UpdatedDate" DATETIME);
CREATE TABLE "CsbActivityDurations" ("ActivityDurationID" INTEGER PRIMARY KEY, "ShowerDurationMean" DECIMAL NOT NULL, "ShowerDurationStandardDeviation" DECIMAL NOT NULL, "AverageTimeBeforeShower" INTEGER NOT NULL, "AverageTimeAfterShower" INTEGER NOT NULL, "AverageTimeBathroomOnlyVisit" INTEGER NOT NULL, "BathroomSinkDurationMean" DECIMAL NOT NULL, "BathroomSinkDurationStandardDeviation" DECIMAL NOT NULL, "CreatedDate" DATETIME NOT NULL, "UpdatedDate" DATETIME);
CREATE TABLE "CsbApplianceDetails" ("ApplianceDetailId" INTEGER PRIMARY KEY, "FlowRateShower" DECIMAL NOT NULL, "FlowRateBathsink" DECIMAL NOT NULL, "VolToiletFlush" DECIMAL NOT NULL, "CreatedDate" DATETIME NOT NULL, "UpdatedDate" DATETIME);
CREATE TABLE "CsbExposureFactors" ("ExposureFactorID" INTEGER PRIMARY KEY, "BuildingType" TEXT NOT NULL, "Percentile" REAL NOT NULL, "MinutesPerDay" REAL NOT NULL, "CreatedDate" DATETIME NOT NULL, "UpdatedDate" DATETIME);
CREATE TABLE "CsbFacilityDetails" ("FacilityDetailId" INTEGER PRIMARY KEY, "BuildingType" TEXT, "AirExchangeRateShowerOpen" DECIMAL NOT NULL, "AirExchangeRateBathroomOpen" DECIMAL NOT NULL, "AirExchangeRateShowerClosed" DECIMAL NOT NULL, "AirExchangeRateBathroomClosed" DECIMAL NOT NULL, "FacilityOpenTime" INTEGER NOT NULL, "FacilityClosedTime" INTEGER NOT NULL, "AverageBathroomVisitsPerPerson" INTEGER NOT NULL, "PercentOfPeopleTakingShowers" INTEGER NOT NULL, "CreatedDate" DATETIME NOT NULL, "UpdatedDate" DATETIME);
CREATE TABLE "CsbScenarios" ("ScenarioId" INTEGER PRIMARY KEY, "ScenarioName" TEXT NOT NULL, "ScenarioCode" TEXT NOT NULL, "BuildingType" TEXT, "ScenarioDescription" TEXT, "HasCommunalShower" BOOLEAN NOT NULL, "CreatedDate" DATETIME NOT NULL, "UpdatedDate" DATETIME);
CREATE TABLE "CustomSettings" ("Name" TEXT NOT NULL PRIMARY KEY, "Value" TEXT);
CREATE TABLE "DermalCoefficients" ("DermalCoefficientId" INTEGER PRIMARY KEY, "Chemical" TEXT, "CASNumber" TEXT, "CustomCASNumber" TEXT, "FA" REAL, "CustomFA" REAL, "ABSGI" REAL, "CustomABSGI" REAL, "Kp" REAL, "CustomKp" REAL, "IsHalogenated" BOOLEAN NOT NULL, "IsCustom" BOOLEAN NOT NULL, "CreatedDate" DATETIME NOT NULL, "UpdatedDate" DATETIME);
CREATE TABLE "FractionalReleases" ("FractionalReleaseId" INTEGER PRIMARY KEY, "ChemicalName" TEXT, "CASNumber" TEXT, "CustomCASNumber" TEXT, "FrShower" REAL NOT NULL, "CustomFrShower" REAL, "FrBathsink" REAL NOT NULL, "CustomFrBathsink" REAL, "FrKitchsink" REAL NOT NULL, "CustomFrKitchsink" REAL, "FrClothWash" REAL NOT NULL, "CustomFrClothWash" REAL, "FrDishWash" REAL NOT NULL, "CustomFrDishWash" REAL, "FrBathTub" REAL NOT NULL, "CustomFrBathTub" REAL, "FrToilet" REAL NOT NULL, "CustomFrToilet" REAL, "IsCustom" BOOLEAN NOT NULL, "CreatedDate" DATETIME NOT NULL, "UpdatedDate" DATETIME);
CREATE TABLE "HenrysLawConstants" ("ID" INTEGER PRIMARY KEY, "ChemicalName" TEXT, "CASNumber" TEXT, "CustomCASNumber" TEXT, "HLC" REAL NOT NULL, "CustomHLC" REAL, "IsCustom" BOOLEAN NOT NULL, "CreatedDate" DATETIME NOT NULL, "UpdatedDate" DATETIME);
CREATE TABLE "LookupTables" ("TableId" INTEGER PRIMARY KEY, "TableName" TEXT NOT NULL, "TableDescription" TEXT, "CreatedDate" DATETIME NOT NULL, "UpdatedDate" DATETIME);
CREATE TABLE "LookupValues" ("LlId" INTEGER PRIMARY KEY, "LlCode" TEXT NOT NULL, "LlDescription" TEXT, "OrderNumber" INTEGER, "TableId" INTEGER NOT NULL, "CreatedDate" DATETIME NOT NULL, "UpdatedDate" DATETIME);
CREATE TABLE "ResApplianceDetails" ("ApplianceDetailId" INTEGER PRIMARY KEY, "ScenarioType" TEXT, "FlowRateShower" REAL NOT NULL, "FlowRateBathsink" REAL NOT NULL, "FlowRateKitchsink" REAL NOT NULL, "VolClothwash" REAL NOT NULL, "VolDishwash" REAL NOT NULL, "VolBathtub" REAL NOT NULL, "VolToiletFlush" REAL NOT NULL, "VolUtilitySink" REAL NOT NULL, "DurationBathsink" REAL NOT NULL, "DurationKitchsink" REAL NOT NULL, "DurationClothwash" REAL NOT NULL, "DurationDishwash" REAL NOT NULL, "FanExhaustRate" REAL NOT NULL, "MaxKitchenSinkUsesPerDay" INTEGER NOT NULL, "CreatedDate" DATETIME NOT NULL, "UpdatedDate" DATETIME);
CREATE TABLE "ResHouseDetails" ("HouseDetailId" INTEGER PRIMARY KEY, "VolumeShower" REAL NOT NULL, "VolumeBathroom" REAL NOT NULL, "VolumeHouse" REAL NOT NULL, "AirExchangeRateShower" REAL NOT NULL, "AirExchangeRateBathroom" REAL NOT NULL, "AirExchangeRateHouse" REAL NOT NULL, "CreatedDate" DATETIME NOT NULL, "UpdatedDate" DATETIME);
CREATE TABLE "ResScenarios" ("ScenarioId" INTEGER PRIMARY KEY, "ScenarioCode" TEXT, "ScenarioName" TEXT, "ScenarioDescription" TEXT, "ScenarioType" TEXT, "NoOfPersons" INTEGER NOT NULL, "NumberOfBathrooms" INTEGER NOT NULL, "NumberOfMorningShowers" INTEGER NOT NULL, "ShowerBathTiming" TEXT, "MorningActivityEndTime" INTEGER NOT NULL, "EveningActivityEndTime" INTEGER NOT NULL, "ShowerDuration" INTEGER NOT NULL, "ShowerDuration_FinalShower" INTEGER, "BathDuration" INTEGER NOT NULL, "BathroomDurationAfterShowerOrBath" INTEGER NOT NULL);

-- ---------------------------------------------------------------------------------------------
-- Settings: the file version, compared with the program's version when a scenario is opened.
-- ---------------------------------------------------------------------------------------------

INSERT INTO "CustomSettings" ("Name", "Value") VALUES ('Version', '4.0.0');

-- ---------------------------------------------------------------------------------------------
-- Lookups. Site.StateId 83 is "Other"; Contaminant.MainBuildingUnitId 75 is µg/m3.
-- Unit codes are those UnitConversions handles (air units are stored with "m3").
-- ---------------------------------------------------------------------------------------------

INSERT INTO "LookupTables" ("TableId", "TableName", "TableDescription", "CreatedDate") VALUES
(1, 'STATES', 'States of the site', '2024-01-01 00:00:00'),
(2, 'UNITS_WATER_CONC', 'Units of a concentration in water', '2024-01-01 00:00:00'),
(3, 'UNITS_AIR_CONC', 'Units of a concentration in air', '2024-01-01 00:00:00');

INSERT INTO "LookupValues" ("LlId", "LlCode", "LlDescription", "OrderNumber", "TableId", "CreatedDate") VALUES
(1, 'AL', 'Alabama', 1, 1, '2024-01-01 00:00:00'),
(2, 'AK', 'Alaska', 1, 1, '2024-01-01 00:00:00'),
(3, 'AZ', 'Arizona', 1, 1, '2024-01-01 00:00:00'),
(4, 'AR', 'Arkansas', 1, 1, '2024-01-01 00:00:00'),
(5, 'CA', 'California', 1, 1, '2024-01-01 00:00:00'),
(6, 'CO', 'Colorado', 1, 1, '2024-01-01 00:00:00'),
(7, 'CT', 'Connecticut', 1, 1, '2024-01-01 00:00:00'),
(8, 'DE', 'Delaware', 1, 1, '2024-01-01 00:00:00'),
(9, 'DC', 'District of Columbia', 1, 1, '2024-01-01 00:00:00'),
(10, 'FL', 'Florida', 1, 1, '2024-01-01 00:00:00'),
(11, 'GA', 'Georgia', 1, 1, '2024-01-01 00:00:00'),
(12, 'HI', 'Hawaii', 1, 1, '2024-01-01 00:00:00'),
(13, 'ID', 'Idaho', 1, 1, '2024-01-01 00:00:00'),
(14, 'IL', 'Illinois', 1, 1, '2024-01-01 00:00:00'),
(15, 'IN', 'Indiana', 1, 1, '2024-01-01 00:00:00'),
(16, 'IA', 'Iowa', 1, 1, '2024-01-01 00:00:00'),
(17, 'KS', 'Kansas', 1, 1, '2024-01-01 00:00:00'),
(18, 'KY', 'Kentucky', 1, 1, '2024-01-01 00:00:00'),
(19, 'LA', 'Louisiana', 1, 1, '2024-01-01 00:00:00'),
(20, 'ME', 'Maine', 1, 1, '2024-01-01 00:00:00'),
(21, 'MD', 'Maryland', 1, 1, '2024-01-01 00:00:00'),
(22, 'MA', 'Massachusetts', 1, 1, '2024-01-01 00:00:00'),
(23, 'MI', 'Michigan', 1, 1, '2024-01-01 00:00:00'),
(24, 'MN', 'Minnesota', 1, 1, '2024-01-01 00:00:00'),
(25, 'MS', 'Mississippi', 1, 1, '2024-01-01 00:00:00'),
(26, 'MO', 'Missouri', 1, 1, '2024-01-01 00:00:00'),
(27, 'MT', 'Montana', 1, 1, '2024-01-01 00:00:00'),
(28, 'NE', 'Nebraska', 1, 1, '2024-01-01 00:00:00'),
(29, 'NV', 'Nevada', 1, 1, '2024-01-01 00:00:00'),
(30, 'NH', 'New Hampshire', 1, 1, '2024-01-01 00:00:00'),
(31, 'NJ', 'New Jersey', 1, 1, '2024-01-01 00:00:00'),
(32, 'NM', 'New Mexico', 1, 1, '2024-01-01 00:00:00'),
(33, 'NY', 'New York', 1, 1, '2024-01-01 00:00:00'),
(34, 'NC', 'North Carolina', 1, 1, '2024-01-01 00:00:00'),
(35, 'ND', 'North Dakota', 1, 1, '2024-01-01 00:00:00'),
(36, 'OH', 'Ohio', 1, 1, '2024-01-01 00:00:00'),
(37, 'OK', 'Oklahoma', 1, 1, '2024-01-01 00:00:00'),
(38, 'OR', 'Oregon', 1, 1, '2024-01-01 00:00:00'),
(39, 'PA', 'Pennsylvania', 1, 1, '2024-01-01 00:00:00'),
(40, 'RI', 'Rhode Island', 1, 1, '2024-01-01 00:00:00'),
(41, 'SC', 'South Carolina', 1, 1, '2024-01-01 00:00:00'),
(42, 'SD', 'South Dakota', 1, 1, '2024-01-01 00:00:00'),
(43, 'TN', 'Tennessee', 1, 1, '2024-01-01 00:00:00'),
(44, 'TX', 'Texas', 1, 1, '2024-01-01 00:00:00'),
(45, 'UT', 'Utah', 1, 1, '2024-01-01 00:00:00'),
(46, 'VT', 'Vermont', 1, 1, '2024-01-01 00:00:00'),
(47, 'VA', 'Virginia', 1, 1, '2024-01-01 00:00:00'),
(48, 'WA', 'Washington', 1, 1, '2024-01-01 00:00:00'),
(49, 'WV', 'West Virginia', 1, 1, '2024-01-01 00:00:00'),
(50, 'WI', 'Wisconsin', 1, 1, '2024-01-01 00:00:00'),
(51, 'WY', 'Wyoming', 1, 1, '2024-01-01 00:00:00'),
(83, 'Other', 'Other state, territory or country', 2, 1, '2024-01-01 00:00:00'),
(61, 'ng/L', 'Nanograms per liter', 1, 2, '2024-01-01 00:00:00'),
(62, 'µg/L', 'Micrograms per liter', 2, 2, '2024-01-01 00:00:00'),
(63, 'mg/L', 'Milligrams per liter', 3, 2, '2024-01-01 00:00:00'),
(64, 'ppt', 'Parts per trillion', 4, 2, '2024-01-01 00:00:00'),
(65, 'ppb', 'Parts per billion', 5, 2, '2024-01-01 00:00:00'),
(66, 'ppm', 'Parts per million', 6, 2, '2024-01-01 00:00:00'),
(71, 'ng/m3', 'Nanograms per cubic meter', 1, 3, '2024-01-01 00:00:00'),
(75, 'µg/m3', 'Micrograms per cubic meter', 2, 3, '2024-01-01 00:00:00'),
(72, 'mg/m3', 'Milligrams per cubic meter', 3, 3, '2024-01-01 00:00:00'),
(73, 'ppt', 'Parts per trillion by volume', 4, 3, '2024-01-01 00:00:00'),
(74, 'ppb', 'Parts per billion by volume', 5, 3, '2024-01-01 00:00:00'),
(76, 'ppm', 'Parts per million by volume', 6, 3, '2024-01-01 00:00:00');

-- ---------------------------------------------------------------------------------------------
-- Exposure groups. Ids 1-8 are the residential groups, 9-18 the communal building groups.
-- Mean body weights, total and hand surface areas, daily average breathing rates (converted
-- from m3/day) and light-activity breathing rates for the shower and bathroom, after the U.S.
-- EPA Exposure Factors Handbook (2011).
-- ---------------------------------------------------------------------------------------------

INSERT INTO "AgeGroups" ("AgeGroupId", "AgeGroupDescription", "TotalBodySurfaceArea", "BodyWeight", "DailyBreathingRate", "ShowerBathroomBreathingRate", "HandSurfaceArea", "CreatedDate") VALUES
(1, 'Birth to < 1 year', 3800, 7.8, 3.8, 7.6, 180, '2024-01-01 00:00:00'),
(2, '1 to < 2 years', 5300, 11.4, 5.6, 12, 270, '2024-01-01 00:00:00'),
(3, '2 to < 6 years', 7200, 17.4, 6.8, 11, 370, '2024-01-01 00:00:00'),
(4, '6 to < 11 years', 10800, 31.8, 8.3, 11, 480, '2024-01-01 00:00:00'),
(5, '11 to < 16 years', 15900, 56.8, 10.6, 13, 710, '2024-01-01 00:00:00'),
(6, '16 to < 21 years', 18400, 71.6, 11.3, 13, 840, '2024-01-01 00:00:00'),
(7, 'Adult', 19800, 80, 11.1, 12, 990, '2024-01-01 00:00:00'),
(8, 'Pregnant & breastfeeding women', 18500, 73, 11.8, 12, 890, '2024-01-01 00:00:00'),
(9, 'Pre-Kindergarten (3 to < 5 years)', 7400, 17.9, 7.0, 11, 380, '2024-01-01 00:00:00'),
(10, 'Kindergarten (5 to < 6 years)', 8100, 20.6, 7.0, 11, 400, '2024-01-01 00:00:00'),
(11, 'Elementary school 1st - 5th grades (6 to < 11 years)', 10800, 31.8, 8.3, 11, 480, '2024-01-01 00:00:00'),
(12, 'Middle school 6th - 8th grades (11 to < 14 years)', 14400, 48.5, 10.6, 13, 650, '2024-01-01 00:00:00'),
(13, 'High school 9th - 10th grades (14 to < 16 years)', 17000, 62.0, 10.6, 13, 770, '2024-01-01 00:00:00'),
(14, 'High school 11th - 12th grades (16 to < 18 years)', 18000, 68.0, 11.3, 13, 820, '2024-01-01 00:00:00'),
(15, 'Full-time educator', 19800, 80, 11.1, 12, 990, '2024-01-01 00:00:00'),
(16, 'Part-time educator', 19800, 80, 11.1, 12, 990, '2024-01-01 00:00:00'),
(17, 'Full-time worker', 19800, 80, 11.1, 12, 990, '2024-01-01 00:00:00'),
(18, 'Part-time worker', 19800, 80, 11.1, 12, 990, '2024-01-01 00:00:00');

-- ---------------------------------------------------------------------------------------------
-- Chemicals: three volatile organic compounds with their molecular weights (g/mol), Henry's law
-- constants at 25 °C (dimensionless, from atm·m3/mol divided by RT), permeability coefficients
-- (from the U.S. EPA skin permeability correlation with log Kow and molecular weight) and the
-- fractions released to air by each water use.
-- ---------------------------------------------------------------------------------------------

INSERT INTO "Chemicals" ("ChemicalId", "ChemicalName", "CASNumber", "MolecularWeight", "ChemicalType", "IsCustom", "IsInPHAST", "CreatedDate") VALUES
(1, 'Chloroform', '67-66-3', 119.38, 'Organic', 0, 0, '2024-01-01 00:00:00'),
(2, 'Trichloroethylene', '79-01-6', 131.39, 'Organic', 0, 0, '2024-01-01 00:00:00'),
(3, 'Benzene', '71-43-2', 78.11, 'Organic', 0, 0, '2024-01-01 00:00:00');

INSERT INTO "ChemicalSynonyms" ("ChemicalSynonymId", "CASNumber", "Synonym", "CreatedDate") VALUES
(1, '67-66-3', 'Trichloromethane', '2024-01-01 00:00:00'),
(2, '67-66-3', 'Methyl trichloride', '2024-01-01 00:00:00'),
(3, '79-01-6', 'Trichloroethene', '2024-01-01 00:00:00'),
(4, '79-01-6', 'TCE', '2024-01-01 00:00:00'),
(5, '71-43-2', 'Benzol', '2024-01-01 00:00:00'),
(6, '71-43-2', 'Cyclohexatriene', '2024-01-01 00:00:00');

INSERT INTO "HenrysLawConstants" ("ID", "ChemicalName", "CASNumber", "HLC", "IsCustom", "CreatedDate") VALUES
(1, 'Chloroform', '67-66-3', 0.150, 0, '2024-01-01 00:00:00'),
(2, 'Trichloroethylene', '79-01-6', 0.403, 0, '2024-01-01 00:00:00'),
(3, 'Benzene', '71-43-2', 0.227, 0, '2024-01-01 00:00:00');

INSERT INTO "DermalCoefficients" ("DermalCoefficientId", "Chemical", "CASNumber", "FA", "ABSGI", "Kp", "IsHalogenated", "IsCustom", "CreatedDate") VALUES
(1, 'Chloroform', '67-66-3', 1, 1, 0.0068, 1, 0, '2024-01-01 00:00:00'),
(2, 'Trichloroethylene', '79-01-6', 1, 1, 0.012, 1, 0, '2024-01-01 00:00:00'),
(3, 'Benzene', '71-43-2', 1, 1, 0.015, 0, 0, '2024-01-01 00:00:00');

INSERT INTO "FractionalReleases" ("FractionalReleaseId", "ChemicalName", "CASNumber", "FrShower", "FrBathsink", "FrKitchsink", "FrClothWash", "FrDishWash", "FrBathTub", "FrToilet", "IsCustom", "CreatedDate") VALUES
(1, 'Chloroform', '67-66-3', 0.61, 0.20, 0.20, 0.70, 0.95, 0.23, 0.20, 0, '2024-01-01 00:00:00'),
(2, 'Trichloroethylene', '79-01-6', 0.70, 0.25, 0.25, 0.80, 0.98, 0.30, 0.25, 0, '2024-01-01 00:00:00'),
(3, 'Benzene', '71-43-2', 0.65, 0.22, 0.22, 0.75, 0.97, 0.26, 0.22, 0, '2024-01-01 00:00:00');

-- ---------------------------------------------------------------------------------------------
-- Residential house: shower stall 2 m3 inside a 10 m3 bathroom, a 492 m3 house (the handbook's
-- mean residential volume) at 0.45 air changes per hour. The bathroom's air flow (8 m3 x 5/h)
-- exceeds the shower's (2 m3 x 12/h), as the house tab requires, so air flows from the bathroom
-- to the house when its door is open.
-- ---------------------------------------------------------------------------------------------

INSERT INTO "ResHouseDetails" ("HouseDetailId", "VolumeShower", "VolumeBathroom", "VolumeHouse", "AirExchangeRateShower", "AirExchangeRateBathroom", "AirExchangeRateHouse", "CreatedDate") VALUES
(1, 2, 10, 492, 12, 5, 0.45, '2024-01-01 00:00:00');

-- Appliances for central tendency (CTE) and reasonable maximum (RME) exposure: flow rates in
-- L/min, volumes in L per use (utility sink in L per person per day), durations in minutes,
-- the bathroom fan in L/s.
INSERT INTO "ResApplianceDetails" ("ApplianceDetailId", "ScenarioType", "FlowRateShower", "FlowRateBathsink", "FlowRateKitchsink", "VolClothwash", "VolDishwash", "VolBathtub", "VolToiletFlush", "VolUtilitySink", "DurationBathsink", "DurationKitchsink", "DurationClothwash", "DurationDishwash", "FanExhaustRate", "MaxKitchenSinkUsesPerDay", "CreatedDate") VALUES
(1, 'CTE', 8.3, 4.2, 6.8, 75, 15, 150, 6.0, 4, 0.5, 2, 45, 60, 24, 6, '2024-01-01 00:00:00'),
(2, 'RME', 9.5, 5.7, 8.3, 150, 23, 250, 13.2, 8, 1.0, 4, 60, 90, 24, 10, '2024-01-01 00:00:00');

-- Household scenarios. CTE rows 1-11 are the ones the household tab offers (first row of each
-- household size is its default); RME rows 21-31 are the same households with longer events,
-- the last shower of the day taking the reasonable maximum duration. Timing codes are those of
-- RESPolicyConstants; activities end by 8:00 (480) and 21:30 (1290).
INSERT INTO "ResScenarios" ("ScenarioId", "ScenarioCode", "ScenarioName", "ScenarioDescription", "ScenarioType", "NoOfPersons", "NumberOfBathrooms", "NumberOfMorningShowers", "ShowerBathTiming", "MorningActivityEndTime", "EveningActivityEndTime", "ShowerDuration", "ShowerDuration_FinalShower", "BathDuration", "BathroomDurationAfterShowerOrBath") VALUES
(1, '1P1B-MS', 'One person, morning shower', 'One person showers in the morning in the only bathroom.', 'CTE', 1, 1, 1, 'MORNING_SHOWERS', 480, 1290, 10, NULL, 20, 5),
(2, '1P1B-EB', 'One person, evening bath', 'One person takes a tub bath in the evening.', 'CTE', 1, 1, 0, 'EVENING_BATHS', 480, 1290, 10, NULL, 20, 5),
(3, '2P1B-MS', 'Two persons, morning showers', 'Both persons shower one after the other in the morning.', 'CTE', 2, 1, 2, 'MORNING_SHOWERS', 480, 1290, 10, NULL, 20, 5),
(4, '2P1B-MES', 'Two persons, morning and evening showers', 'One person showers in the morning, the other in the evening.', 'CTE', 2, 1, 1, 'MORNING_AND_EVENING_SHOWERS', 480, 1290, 10, NULL, 20, 5),
(5, '3P1B-MSEB', 'Three persons, showers and a bath', 'Two adults shower in the morning; a child bathes alone in the evening.', 'CTE', 3, 1, 2, 'MORNING_SHOWERS_EVENING_BATHS_NO_HELPERS', 480, 1290, 10, NULL, 20, 5),
(6, '4P1B-MSEBH', 'Family of four, showers and helped baths', 'Two adults shower in the morning; two young children are bathed in the evening with an adult helping.', 'CTE', 4, 1, 2, 'MORNING_SHOWERS_EVENING_BATHS_WITH_HELPERS', 480, 1290, 10, NULL, 20, 5),
(7, '4P2B-MS', 'Four persons, two bathrooms, morning showers', 'All four persons shower in the morning, two in each bathroom.', 'CTE', 4, 2, 4, 'MORNING_SHOWERS', 480, 1290, 10, NULL, 20, 5),
(8, '5P2B-MSEBH', 'Five persons, two bathrooms, showers and helped baths', 'Two adults shower in the morning; three children are bathed in the evening with an adult helping.', 'CTE', 5, 2, 2, 'MORNING_SHOWERS_EVENING_BATHS_WITH_HELPERS', 480, 1290, 10, NULL, 20, 5),
(9, '6P2B-MES', 'Six persons, two bathrooms, morning and evening showers', 'Three persons shower in the morning, three in the evening.', 'CTE', 6, 2, 3, 'MORNING_AND_EVENING_SHOWERS', 480, 1290, 10, NULL, 20, 5),
(10, '7P2B-MS', 'Seven persons, two bathrooms, morning showers', 'All seven persons shower in the morning.', 'CTE', 7, 2, 7, 'MORNING_SHOWERS', 480, 1290, 10, NULL, 20, 5),
(11, '8P2B-MDS', 'Eight persons, two bathrooms, two showers a day', 'Every person showers in the morning and again in the evening.', 'CTE', 8, 2, 8, 'MULTIPLE_DAILY_SHOWERS', 480, 1290, 10, NULL, 20, 5),
(21, '1P1B-MS', 'One person, morning shower', 'One person showers in the morning in the only bathroom.', 'RME', 1, 1, 1, 'MORNING_SHOWERS', 480, 1290, 15, 35, 45, 10),
(22, '1P1B-EB', 'One person, evening bath', 'One person takes a tub bath in the evening.', 'RME', 1, 1, 0, 'EVENING_BATHS', 480, 1290, 15, 35, 45, 10),
(23, '2P1B-MS', 'Two persons, morning showers', 'Both persons shower one after the other in the morning.', 'RME', 2, 1, 2, 'MORNING_SHOWERS', 480, 1290, 15, 35, 45, 10),
(24, '2P1B-MES', 'Two persons, morning and evening showers', 'One person showers in the morning, the other in the evening.', 'RME', 2, 1, 1, 'MORNING_AND_EVENING_SHOWERS', 480, 1290, 15, 35, 45, 10),
(25, '3P1B-MSEB', 'Three persons, showers and a bath', 'Two adults shower in the morning; a child bathes alone in the evening.', 'RME', 3, 1, 2, 'MORNING_SHOWERS_EVENING_BATHS_NO_HELPERS', 480, 1290, 15, 35, 45, 10),
(26, '4P1B-MSEBH', 'Family of four, showers and helped baths', 'Two adults shower in the morning; two young children are bathed in the evening with an adult helping.', 'RME', 4, 1, 2, 'MORNING_SHOWERS_EVENING_BATHS_WITH_HELPERS', 480, 1290, 15, 35, 45, 10),
(27, '4P2B-MS', 'Four persons, two bathrooms, morning showers', 'All four persons shower in the morning, two in each bathroom.', 'RME', 4, 2, 4, 'MORNING_SHOWERS', 480, 1290, 15, 35, 45, 10),
(28, '5P2B-MSEBH', 'Five persons, two bathrooms, showers and helped baths', 'Two adults shower in the morning; three children are bathed in the evening with an adult helping.', 'RME', 5, 2, 2, 'MORNING_SHOWERS_EVENING_BATHS_WITH_HELPERS', 480, 1290, 15, 35, 45, 10),
(29, '6P2B-MES', 'Six persons, two bathrooms, morning and evening showers', 'Three persons shower in the morning, three in the evening.', 'RME', 6, 2, 3, 'MORNING_AND_EVENING_SHOWERS', 480, 1290, 15, 35, 45, 10),
(30, '7P2B-MS', 'Seven persons, two bathrooms, morning showers', 'All seven persons shower in the morning.', 'RME', 7, 2, 7, 'MORNING_SHOWERS', 480, 1290, 15, 35, 45, 10),
(31, '8P2B-MDS', 'Eight persons, two bathrooms, two showers a day', 'Every person showers in the morning and again in the evening.', 'RME', 8, 2, 8, 'MULTIPLE_DAILY_SHOWERS', 480, 1290, 15, 35, 45, 10);

-- ---------------------------------------------------------------------------------------------
-- Communal showers and bathrooms: one scenario per building type and layout the simulation tab
-- offers (a daycare has no communal shower); scenario 9, an office without a shower, is the
-- tab's default.
-- ---------------------------------------------------------------------------------------------

INSERT INTO "CsbScenarios" ("ScenarioId", "ScenarioName", "ScenarioCode", "BuildingType", "ScenarioDescription", "HasCommunalShower", "CreatedDate") VALUES
(1, 'School with communal shower', 'SCH-SB', 'School', 'A school with a communal shower room beside its communal bathroom.', 1, '2024-01-01 00:00:00'),
(2, 'School without communal shower', 'SCH-B', 'School', 'A school with a communal bathroom only.', 0, '2024-01-01 00:00:00'),
(3, 'Daycare', 'DAY-B', 'Daycare', 'A daycare with a communal bathroom only.', 0, '2024-01-01 00:00:00'),
(4, 'Dorm or barracks with communal shower', 'DOR-SB', 'Dorm or Barracks', 'A dormitory or barracks with a communal shower room beside its communal bathroom.', 1, '2024-01-01 00:00:00'),
(5, 'Dorm or barracks without communal shower', 'DOR-B', 'Dorm or Barracks', 'A dormitory or barracks with a communal bathroom only.', 0, '2024-01-01 00:00:00'),
(6, 'Commercial gym with communal shower', 'GYM-SB', 'Commercial Gym', 'A commercial gym with a communal shower room beside its communal bathroom.', 1, '2024-01-01 00:00:00'),
(7, 'Commercial gym without communal shower', 'GYM-B', 'Commercial Gym', 'A commercial gym with a communal bathroom only.', 0, '2024-01-01 00:00:00'),
(8, 'Office with communal shower', 'OFF-SB', 'Office', 'An office building with a communal shower room beside its communal bathroom.', 1, '2024-01-01 00:00:00'),
(9, 'Office without communal shower', 'OFF-B', 'Office', 'An office building with a communal bathroom only.', 0, '2024-01-01 00:00:00'),
(10, 'Other building with communal shower', 'OTH-SB', 'Other Building', 'Another kind of building with a communal shower room beside its communal bathroom.', 1, '2024-01-01 00:00:00'),
(11, 'Other building without communal shower', 'OTH-B', 'Other Building', 'Another kind of building with a communal bathroom only.', 0, '2024-01-01 00:00:00');

-- Air changes per hour while the facility is open and closed, opening and closing times in
-- minutes after midnight (0 to 1440 is open all day), bathroom visits per person and the
-- percentage of persons who shower.
INSERT INTO "CsbFacilityDetails" ("FacilityDetailId", "BuildingType", "AirExchangeRateShowerOpen", "AirExchangeRateBathroomOpen", "AirExchangeRateShowerClosed", "AirExchangeRateBathroomClosed", "FacilityOpenTime", "FacilityClosedTime", "AverageBathroomVisitsPerPerson", "PercentOfPeopleTakingShowers", "CreatedDate") VALUES
(1, 'School', 8, 6, 2, 1.5, 420, 960, 3, 10, '2024-01-01 00:00:00'),
(2, 'Daycare', 8, 6, 2, 1.5, 390, 1110, 4, 0, '2024-01-01 00:00:00'),
(3, 'Office', 8, 6, 2, 1.5, 420, 1080, 3, 5, '2024-01-01 00:00:00'),
(4, 'Dorm or Barracks', 8, 6, 8, 6, 0, 1440, 5, 80, '2024-01-01 00:00:00'),
(5, 'Commercial Gym', 10, 6, 2, 1.5, 300, 1320, 1, 40, '2024-01-01 00:00:00'),
(6, 'Other Building', 8, 6, 2, 1.5, 480, 1020, 2, 10, '2024-01-01 00:00:00');

-- Time spent in the building (minutes per day) at percentiles 0 to 100 of its users.
INSERT INTO "CsbExposureFactors" ("ExposureFactorID", "BuildingType", "Percentile", "MinutesPerDay", "CreatedDate") VALUES
(1, 'School', 0, 240, '2024-01-01 00:00:00'),
(2, 'School', 5, 300, '2024-01-01 00:00:00'),
(3, 'School', 25, 360, '2024-01-01 00:00:00'),
(4, 'School', 50, 390, '2024-01-01 00:00:00'),
(5, 'School', 75, 420, '2024-01-01 00:00:00'),
(6, 'School', 95, 480, '2024-01-01 00:00:00'),
(7, 'School', 100, 540, '2024-01-01 00:00:00'),
(8, 'Daycare', 0, 120, '2024-01-01 00:00:00'),
(9, 'Daycare', 5, 240, '2024-01-01 00:00:00'),
(10, 'Daycare', 25, 420, '2024-01-01 00:00:00'),
(11, 'Daycare', 50, 510, '2024-01-01 00:00:00'),
(12, 'Daycare', 75, 570, '2024-01-01 00:00:00'),
(13, 'Daycare', 95, 630, '2024-01-01 00:00:00'),
(14, 'Daycare', 100, 720, '2024-01-01 00:00:00'),
(15, 'Office', 0, 120, '2024-01-01 00:00:00'),
(16, 'Office', 5, 240, '2024-01-01 00:00:00'),
(17, 'Office', 25, 420, '2024-01-01 00:00:00'),
(18, 'Office', 50, 480, '2024-01-01 00:00:00'),
(19, 'Office', 75, 540, '2024-01-01 00:00:00'),
(20, 'Office', 95, 600, '2024-01-01 00:00:00'),
(21, 'Office', 100, 660, '2024-01-01 00:00:00'),
(22, 'Dorm or Barracks', 0, 360, '2024-01-01 00:00:00'),
(23, 'Dorm or Barracks', 5, 480, '2024-01-01 00:00:00'),
(24, 'Dorm or Barracks', 25, 660, '2024-01-01 00:00:00'),
(25, 'Dorm or Barracks', 50, 780, '2024-01-01 00:00:00'),
(26, 'Dorm or Barracks', 75, 900, '2024-01-01 00:00:00'),
(27, 'Dorm or Barracks', 95, 1080, '2024-01-01 00:00:00'),
(28, 'Dorm or Barracks', 100, 1320, '2024-01-01 00:00:00'),
(29, 'Commercial Gym', 0, 30, '2024-01-01 00:00:00'),
(30, 'Commercial Gym', 5, 40, '2024-01-01 00:00:00'),
(31, 'Commercial Gym', 25, 55, '2024-01-01 00:00:00'),
(32, 'Commercial Gym', 50, 70, '2024-01-01 00:00:00'),
(33, 'Commercial Gym', 75, 90, '2024-01-01 00:00:00'),
(34, 'Commercial Gym', 95, 120, '2024-01-01 00:00:00'),
(35, 'Commercial Gym', 100, 180, '2024-01-01 00:00:00'),
(36, 'Other Building', 0, 60, '2024-01-01 00:00:00'),
(37, 'Other Building', 5, 120, '2024-01-01 00:00:00'),
(38, 'Other Building', 25, 240, '2024-01-01 00:00:00'),
(39, 'Other Building', 50, 360, '2024-01-01 00:00:00'),
(40, 'Other Building', 75, 420, '2024-01-01 00:00:00'),
(41, 'Other Building', 95, 480, '2024-01-01 00:00:00'),
(42, 'Other Building', 100, 540, '2024-01-01 00:00:00');

-- Communal fixtures: a 2.5 gal/min shower (9.5 L/min), a 0.5 gal/min public lavatory faucet
-- (1.9 L/min) and a 1.6 gal toilet flush (6.0 L).
INSERT INTO "CsbApplianceDetails" ("ApplianceDetailId", "FlowRateShower", "FlowRateBathsink", "VolToiletFlush", "CreatedDate") VALUES
(1, 9.5, 1.9, 6.0, '2024-01-01 00:00:00');

-- Minutes: shower length (mean and standard deviation), time in the room before and after a
-- shower, a visit to the bathroom alone, and sink use (mean and standard deviation).
INSERT INTO "CsbActivityDurations" ("ActivityDurationID", "ShowerDurationMean", "ShowerDurationStandardDeviation", "AverageTimeBeforeShower", "AverageTimeAfterShower", "AverageTimeBathroomOnlyVisit", "BathroomSinkDurationMean", "BathroomSinkDurationStandardDeviation", "CreatedDate") VALUES
(1, 8, 4, 5, 5, 4, 0.5, 0.25, '2024-01-01 00:00:00');
