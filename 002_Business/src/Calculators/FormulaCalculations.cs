using BusinessObjects;
using System;
using BusinessObjects.Model;

namespace Business.Calculators
{
    public class FormulaCalculations
    {
        protected double ConcentrationInWater;
        protected double ConcentrationInAir;
        protected double ConcentrationInMainBuilding;
        protected double Delta_t;
        protected int noOfPersons;
        protected int NumberOfTimeSteps;

        /// <summary>
        /// used in residential ConcentrationInAir
        /// </summary>
        protected double Fs;

        /// <summary>
        /// used in residential ConcentrationInAir
        /// </summary>
        protected double Fbt;

        /// <summary>
        /// used in residential ConcentrationInAir
        /// </summary>
        protected double Fbs;

        /// <summary>
        /// used in residential ConcentrationInAir
        /// </summary>
        protected double Ft;

        /// <summary>
        /// used in residential ConcentrationInAir
        /// </summary>
        protected double Fcw;

        /// <summary>
        /// used in residential ConcentrationInAir
        /// </summary>
        protected double Fdw;

        /// <summary>
        /// used in residential ConcentrationInAir
        /// </summary>
        protected double Fks;


        protected double HLC; // Henry's law constant - used in corrections for air saturation above water interface

        // This section will list residential ApplianceDurations and ApplianceFlowRates passed in from the UI:

        /// <summary>
        /// These Volumes should be used for all residential ConcentrationInAir
        /// </summary>
        protected double Vs1; //residential

        /// <summary>
        /// used in residential ConcentrationInAir
        /// </summary>
        protected double Vb1; //residential

        /// <summary>
        /// used in residential ConcentrationInAir
        /// </summary>
        protected double Vs2; //residential

        /// <summary>
        /// used in residential ConcentrationInAir
        /// </summary>
        protected double Vb2; //residential

        /// <summary>
        /// used in residential ConcentrationInAir
        /// </summary>
        protected double Vh; //residential

        /// <summary>
        /// These ResidenceTimes should be used for all residential ConcentrationInAir
        /// </summary>
        protected double Rs1;

        /// <summary>
        /// used in residential ConcentrationInAir
        /// </summary>
        protected double Rb1;

        /// <summary>
        /// used in residential ConcentrationInAir
        /// </summary>
        protected double Rs2;

        /// <summary>
        /// used in residential ConcentrationInAir
        /// </summary>
        protected double Rb2;

        /// <summary>
        /// used in residential ConcentrationInAir
        /// </summary>
        protected double Rh;

        /// <summary>
        /// used in residential ConcentrationInAir
        /// </summary>
        protected double Vmh;

        /// <summary>
        /// These Durations should be used for all residential ConcentrationInAir
        /// </summary>
        protected double Dbs1;

        /// <summary>
        /// used in residential ConcentrationInAir
        /// </summary>
        protected double Dbs2;

        /// <summary>
        /// used in residential ConcentrationInAir
        /// </summary>
        protected double Dcw;

        /// <summary>
        /// used in residential ConcentrationInAir
        /// </summary>
        protected double Ddw;

        /// <summary>
        /// used in residential ConcentrationInAir
        /// </summary>
        protected double Dks;

        /// <summary>
        /// This ApplianceParameters should be used for all residential IAC ConcentrationInAir
        /// </summary>
        protected double WFRs1;

        /// <summary>
        /// used in residential ConcentrationInAir
        /// </summary>
        protected double Vbt1;

        /// <summary>
        /// used in residential ConcentrationInAir
        /// </summary>
        protected double WFRbs1;

        /// <summary>
        /// used in residential ConcentrationInAir
        /// </summary>
        protected double VPFt1; // Volume Per Flush Toilet

        /// <summary>
        /// used in residential ConcentrationInAir
        /// </summary>
        protected double WFRs2;

        /// <summary>
        /// used in residential ConcentrationInAir
        /// </summary>
        protected double Vbt2;

        /// <summary>
        /// used in residential ConcentrationInAir
        /// </summary>
        protected double WFRbs2;

        /// <summary>
        /// used in residential ConcentrationInAir
        /// </summary>
        protected double VPFt2;

        /// <summary>
        /// used in residential ConcentrationInAir
        /// </summary>
        protected double fanExhaustRate1;

        /// <summary>
        /// used in residential ConcentrationInAir
        /// </summary>
        protected double fanExhaustRate2;

        /// <summary>
        /// used in residential ConcentrationInAir
        /// </summary>
        protected double Vus;

        /// <summary>
        /// used in residential ConcentrationInAir
        /// </summary>
        protected double VPCcw;

        /// <summary>
        /// used in residential ConcentrationInAir
        /// </summary>
        protected double VPCdw;

        /// <summary>
        /// used in residential ConcentrationInAir
        /// </summary>
        protected double WFRks;

        /// <summary>
        /// This section will list CSC ApplianceDurations and ApplianceFlowRates passed in from the UI:
        /// </summary>
        protected double Vcs; // CSC shower Volume

        /// <summary>
        /// These Volumes should be used for all CSC ConcentrationInAir
        /// </summary>
        protected double Vcb; // CSC bathroom Volume

        /// <summary>
        /// used in CSC ConcentrationInAir
        /// </summary>
        protected double Rcs_o; // CSC shower Residence Time in open facility

        /// <summary>
        /// used in CSC ConcentrationInAir
        /// </summary>
        protected double Rcs_c; // CSC shower Residence Time in closed facility
        // CSC bathroom Residence Time in open facility

        /// <summary>
        /// used in CSC ConcentrationInAir
        /// </summary>
        protected double Rcb_o;

        /// <summary>
        /// used in CSC ConcentrationInAir
        /// </summary>
        protected double Rcb_c; // CSC bathroom Residence Time in closed facility

        /// <summary>
        /// used in CSC ConcentrationInAir
        /// </summary>
        protected double WFRfbs;

        /// <summary>
        /// used in CSC ConcentrationInAir
        /// </summary>
        protected double WFRfs; // Community Shower Water Flow Rate

        /// <summary>
        /// used in CSC ConcentrationInAir
        /// </summary>
        protected double VPFft; // *NEW* Volume Per Flush 

        /// <summary>
        /// used in CSC ConcentrationInAir
        /// </summary>
        protected double sumQs_out_open; // CSC Shower Ventilation Volume Sum With Facility Open

        /// <summary>
        /// used in CSC ConcentrationInAir
        /// </summary>
        protected double sumQbs_in_open; // CSC Bathroom Ventilation Volume Sum With Facility Open

        /// <summary>
        /// used in CSC ConcentrationInAir
        /// </summary>
        protected double sumQb_out_open; // CSC Shower Ventilation Volume Sum With Facility Open

        /// <summary>
        /// used in CSC ConcentrationInAir
        /// </summary>
        protected double sumQsb_in_open; // CSC Bathroom Ventilation Volume Sum With Facility Open

        /// <summary>
        /// used in CSC ConcentrationInAir
        /// </summary>
        protected double sumQmb_in_open; // CSC Bathroom Ventilation Volume Sum With Facility Open

        /// <summary>
        /// used in CSC ConcentrationInAir
        /// </summary>
        protected double sumQob_in_open; // CSC Bathroom Ventilation Volume Sum With Facility Open

        /// <summary>
        /// used in CSC ConcentrationInAir
        /// </summary>
        protected double sumQs_out_closed; // CSC Shower Ventilation Volume Sum With Facility Closed

        /// <summary>
        /// used in CSC ConcentrationInAir
        /// </summary>
        protected double sumQbs_in_closed; // CSC Bathroom Ventilation Volume Sum With Facility Closed

        /// <summary>
        /// used in CSC ConcentrationInAir
        /// </summary>
        protected double sumQb_out_closed; // CSC Shower Ventilation Volume Sum With Facility Closed

        /// <summary>
        /// used in CSC ConcentrationInAir
        /// </summary>
        protected double sumQsb_in_closed; // CSC Bathroom Ventilation Volume Sum With Facility Closed

        /// <summary>
        /// used in CSC ConcentrationInAir
        /// </summary>
        protected double sumQmb_in_closed; // CSC Bathroom Ventilation Volume Sum With Facility Closed

        /// <summary>
        /// used in CSC ConcentrationInAir
        /// </summary>
        protected double sumQob_in_closed;

        public void SetResConcentrationConstants(ModelParameters parameters)
        {
            ConcentrationInWater = parameters.ConcentrationInWater;
            ConcentrationInAir = parameters.ConcentrationInAir;
            HLC = parameters.HenrysLawConstant;
            noOfPersons = parameters.NoOfPersons;
            Delta_t = parameters.TimeStep;
            NumberOfTimeSteps = parameters.NumberOfTimeSteps;

            // TryGetValue leaves a field at zero when its key is absent, so second-bathroom values
            // default to zero in one-bathroom runs.
            parameters.Volumes.TryGetValue("Vs1", out Vs1);
            parameters.Volumes.TryGetValue("Vb1", out Vb1);
            parameters.Volumes.TryGetValue("Vs2", out Vs2);
            parameters.Volumes.TryGetValue("Vb2", out Vb2);  //should be initialized to 0 even if 1 bathroom
            // The house volume is read under the key "Vth".
            parameters.Volumes.TryGetValue("Vth", out Vh);
            parameters.Volumes.TryGetValue("Vmh", out Vmh);

            parameters.ResidenceTimes.TryGetValue("Rs1", out Rs1);
            parameters.ResidenceTimes.TryGetValue("Rb1", out Rb1);
            parameters.ResidenceTimes.TryGetValue("Rs2", out Rs2);
            parameters.ResidenceTimes.TryGetValue("Rb2", out Rb2);  //should be initialized to 0 even if 1 bathroom
            parameters.ResidenceTimes.TryGetValue("Rh", out Rh);

            parameters.FractionalReleases.TryGetValue("Fs", out Fs);
            parameters.FractionalReleases.TryGetValue("Fbt", out Fbt);
            parameters.FractionalReleases.TryGetValue("Fbs", out Fbs);
            parameters.FractionalReleases.TryGetValue("Ft", out Ft);
            parameters.FractionalReleases.TryGetValue("Fcw", out Fcw);
            parameters.FractionalReleases.TryGetValue("Fdw", out Fdw);
            parameters.FractionalReleases.TryGetValue("Fks", out Fks);

            parameters.ApplianceParameters.TryGetValue("WFRs1", out WFRs1);
            parameters.ApplianceParameters.TryGetValue("Vbt1", out Vbt1);
            parameters.ApplianceParameters.TryGetValue("WFRbs1", out WFRbs1); //should be initialized to 0 even if 1 bathroom
            parameters.ApplianceParameters.TryGetValue("VPFt1", out VPFt1); //should be initialized to 0 even if 1 bathroom
            parameters.ApplianceParameters.TryGetValue("WFRs2", out WFRs2);
            parameters.ApplianceParameters.TryGetValue("Vbt2", out Vbt2);
            parameters.ApplianceParameters.TryGetValue("WFRbs2", out WFRbs2);
            parameters.ApplianceParameters.TryGetValue("VPFt2", out VPFt2); //should be initialized to 0 even if 1 bathroom
            parameters.ApplianceParameters.TryGetValue("Vus", out Vus);
            parameters.ApplianceParameters.TryGetValue("VPCcw", out VPCcw);
            parameters.ApplianceParameters.TryGetValue("VPCdw", out VPCdw);
            parameters.ApplianceParameters.TryGetValue("WFRks", out WFRks);
            // Fan exhaust rates are read under the keys "EF1" and "EF2".
            parameters.ApplianceParameters.TryGetValue("EF1", out fanExhaustRate1);
            parameters.ApplianceParameters.TryGetValue("EF2", out fanExhaustRate2); //should be initialized to 0 even if 1 bathroom
            parameters.ApplianceParameters.TryGetValue("Dbs1", out Dbs1);
            parameters.ApplianceParameters.TryGetValue("Dbs2", out Dbs2); //should be initialized to 0 even if 1 bathroom
            parameters.ApplianceParameters.TryGetValue("Dcw", out Dcw);
            parameters.ApplianceParameters.TryGetValue("Ddw", out Ddw);
            parameters.ApplianceParameters.TryGetValue("Dks", out Dks);
        }

        /// <summary>
        /// Loads shared-washroom inputs; airflow sums are kept separately for facility open and
        /// closed states and chosen per step.
        /// </summary>
        public void SetCsbConcentrationConstants(ModelParameters parameters)
        {
            ConcentrationInWater = parameters.ConcentrationInWater;
            ConcentrationInAir = parameters.ConcentrationInAir;
            ConcentrationInMainBuilding = parameters.ConcentrationInMainBuilding;
            HLC = parameters.HenrysLawConstant;
            Delta_t = parameters.TimeStep;
            NumberOfTimeSteps = parameters.NumberOfTimeSteps;

            parameters.Volumes.TryGetValue("Vcs", out Vcs);
            parameters.Volumes.TryGetValue("Vcb", out Vcb);
            parameters.ResidenceTimes.TryGetValue("Rcs_o", out Rcs_o);
            parameters.ResidenceTimes.TryGetValue("Rcs_c", out Rcs_c);
            parameters.ResidenceTimes.TryGetValue("Rcb_o", out Rcb_o);
            parameters.ResidenceTimes.TryGetValue("Rcb_c", out Rcb_c);
            parameters.FractionalReleases.TryGetValue("Fs", out Fs);
            parameters.FractionalReleases.TryGetValue("Fbt", out Fbt);
            parameters.FractionalReleases.TryGetValue("Fbs", out Fbs);
            parameters.FractionalReleases.TryGetValue("Ft", out Ft);
            parameters.FractionalReleases.TryGetValue("Fcw", out Fcw);
            parameters.FractionalReleases.TryGetValue("Fdw", out Fdw);
            parameters.FractionalReleases.TryGetValue("Fks", out Fks);
            parameters.ApplianceParameters.TryGetValue("WFRfs", out WFRfs);
            parameters.ApplianceParameters.TryGetValue("WFRfbs", out WFRfbs);
            parameters.ApplianceParameters.TryGetValue("VPFft", out VPFft);
            parameters.AirflowsFacilityOpen.TryGetValue("SumQs_out", out sumQs_out_open);
            parameters.AirflowsFacilityOpen.TryGetValue("SumQbs_in", out sumQbs_in_open);
            parameters.AirflowsFacilityOpen.TryGetValue("SumQb_out", out sumQb_out_open);
            parameters.AirflowsFacilityOpen.TryGetValue("SumQsb_in", out sumQsb_in_open);
            parameters.AirflowsFacilityOpen.TryGetValue("SumQmb_in", out sumQmb_in_open);
            parameters.AirflowsFacilityOpen.TryGetValue("SumQob_in", out sumQob_in_open);
            parameters.AirflowsFacilityClosed.TryGetValue("SumQs_out", out sumQs_out_closed);
            parameters.AirflowsFacilityClosed.TryGetValue("SumQbs_in", out sumQbs_in_closed);
            parameters.AirflowsFacilityClosed.TryGetValue("SumQb_out", out sumQb_out_closed);
            parameters.AirflowsFacilityClosed.TryGetValue("SumQsb_in", out sumQsb_in_closed);
            parameters.AirflowsFacilityClosed.TryGetValue("SumQmb_in", out sumQmb_in_closed);
            parameters.AirflowsFacilityClosed.TryGetValue("SumQob_in", out sumQob_in_closed);
        }

        /// <summary>
        /// Dispatches by appliance type string; unknown types, including kitchen and utility sinks,
        /// return zero mass here.
        /// </summary>
        public double GetMassReleased(string applianceType, double duration)
        {
            switch (applianceType)
            {
                case "SHOWER1":
                    return GetShowerMassReleased(applianceType, duration);
                case "BATHTUB1":
                    return GetBathTubMassReleased(applianceType);
                case "SHOWER2":
                    return GetShowerMassReleased(applianceType, duration);
                case "BATHTUB2":
                    return GetBathTubMassReleased(applianceType);
                case "CLOTHESWASHER":
                    return GetWasherMassReleased(true);
                case "DISHWASHER":
                    return GetWasherMassReleased(false);
                case "TOILET1":
                    return GetToiletMassReleased(applianceType);
                case "TOILET2":
                    return GetToiletMassReleased(applianceType);
                case "BATHSINK1":
                    return GetBathroomSinkMassReleased(applianceType, duration);
                case "BATHSINK2":
                    return GetBathroomSinkMassReleased(applianceType, duration);
                case "FACILITYSHOWER":
                    return GetShowerMassReleased(applianceType, duration);
                case "FACILITYTOILET":
                    return GetToiletMassReleased(applianceType);
                case "FACILITYBATHSINK":
                    return GetBathroomSinkMassReleased(applianceType, duration);
                default:
                    return 0.0;
            }
        }

        /// <summary>
        /// Scales a source rate by the fraction of air saturation still unused. Example: rate 10,
        /// air 2, HLC times water concentration 8 gives a fraction of 0.25 and a result of 7.5.
        /// </summary>
        public double CorrectSourceTermForAirSaturation(double sourceRate, double airConcentration)
        {
            var numerator = airConcentration;
            var denominator = HLC * ConcentrationInWater;
            var airSaturationFraction = numerator / denominator;
            var returnValue = sourceRate * (1 - airSaturationFraction);
            // Once the air concentration reaches or exceeds the saturation level the factor turns
            // negative, and this clamp keeps the source at zero instead of letting it absorb mass.
            returnValue = Math.Max(0, returnValue);
            return returnValue;
        }

        public double CalculateResShowerConcentrationDerivative(double[] sources, double[] concentrations, bool[] areaFanIsOn, bool[] bathroomDoorIsClosed, string compartment, bool[] fanIsInShower, bool[] showerCurtainIsOpen)
        {
            //sources are sourceCleaningSurfaces, sourceSinkSurfaces, sourceMiscellaneous}, compartments are shower1, bathroom1, house, fixtures, shower2, bathroom2
            var Vs = compartment == "SHOWER1" ? Vs1 : Vs2;
            // Index 0 and 1 select shower 1 and bathroom 1; any other compartment string falls to
            // indices 4 and 5, so callers must pass "SHOWER1" or "SHOWER2" only.
            var Csource = compartment == "SHOWER1" ? sources[0] : sources[4];
            var Cshower = compartment == "SHOWER1" ? concentrations[0] : concentrations[4];
            var Cbath = compartment == "SHOWER1" ? concentrations[1] : concentrations[5];
            var Qsb = compartment == "SHOWER1" ? Vs1 / Rs1 : Vs2 / Rs2;

            //Source concentration corrections for air saturation
            Csource = CorrectSourceTermForAirSaturation(Csource, Cshower);

            // An open curtain multiplies the shower-to-bathroom exchange flow by 100, which nearly
            // merges shower and bathroom air within one step.
            Qsb *= compartment == "SHOWER1" ? (showerCurtainIsOpen[0] ? 100 : 1) : (showerCurtainIsOpen[1] ? 100 : 1);
            var areaFanIsOn2 = compartment == "SHOWER1" ? areaFanIsOn[0] : areaFanIsOn[1];
            var fanIsInCompartment = compartment == "SHOWER1" ? fanIsInShower[0] : fanIsInShower[1];
            var fanExhaustRate = compartment == "SHOWER1" ? fanExhaustRate1 : fanExhaustRate2;
            // The fan flow counts here only when the fan is running and is located in this shower;
            // otherwise the fan acts on the bathroom balance instead.
            var Qsv = areaFanIsOn2 && fanIsInCompartment ? fanExhaustRate : 0.0;
            // Mass balance for the shower: source plus inflow at bathroom concentration, minus the
            // same flow leaving at shower concentration, divided by shower volume.
            return (1.0 / Vs) * (Csource + (Qsb + Qsv) * Cbath - (Qsb + Qsv) * Cshower);
        }

        public double CalculateResBathroomConcentrationDerivative(double[] sources, double[] concentrations, bool[] areaFanIsOn, bool[] bathroomDoorIsClosed, string compartment, bool[] showerCurtainIsOpen)
        {
            // concentrationsInAir are: 
            // 0 concentrationInComp1, 
            // 1 concentrationInComp2, 
            // 2 concentrationInComp3, 
            // 3 concentrationInExternal,
            // 4 concentrationInComp41, 
            // 5 concentrationInComp51

            // sources are residential:
            // 0 cleaningSource,
            // 1 contaminantSource,
            // 2 miscSource,
            // 3 direct from source,
            // 4 cleaningSourceCompartment41, 
            // 5 contaminantSourceCompartment51

            //Concentrations to be paramaterized are
            // 0 concentrationInShower1,
            // 1 concentrationBathroom1,
            // 2 concentrationHouse,
            // 3 concentrationFixtures,
            // 4 concentrationInShower2,
            // 5 concentrationBathroom2 
            double Csource = compartment == "BATHROOM1" ? sources[1] : sources[5];
            // Compartment strings other than "BATHROOM1" read the second-bathroom slots 4 and 5.
            double CshowerConc = compartment == "BATHROOM1" ? concentrations[0] : concentrations[4];
            double Cbath = compartment == "BATHROOM1" ? concentrations[1] : concentrations[5];
            double Ch = compartment == "BATHROOM1" ? concentrations[2] : concentrations[2];

            //Source concentration corrections for air saturation
            Csource = CorrectSourceTermForAirSaturation(Csource, Cbath);
            var Vb = compartment == "BATHROOM1" ? Vb1 : Vb2;
            // Both exchange flows are volume divided by residence time, so a zero residence time
            // gives a non-finite flow.
            var Qsb = compartment == "BATHROOM1" ? Vs1 / Rs1 : Vs2 / Rs2;
            var Qbh = compartment == "BATHROOM1" ? Vb1 / Rb1 : Vb2 / Rb2;
            var fanExhaustRate = compartment == "BATHROOM1" ? fanExhaustRate1 : fanExhaustRate2;
            var areaFanIsOn2 = compartment == "BATHROOM1" ? areaFanIsOn[0] : areaFanIsOn[1];
            var bathroomDoorIsClosed2 = compartment == "BATHROOM1" ? bathroomDoorIsClosed[0] : bathroomDoorIsClosed[1];

            // Air leaving the shower enters the bathroom at the shower-to-bathroom flow, scaled by
            // the curtain state below the same way as in the shower balance.
            var QshOpen = Qsb;  // OF concentration exiting shower becomes apparent in bathroom
            // With the door closed there is no exchange with the house; with it open the net
            // bathroom-to-house flow is the bathroom flow less the part already counted from the
            // shower.
            var QbhClosed = bathroomDoorIsClosed2 ? 0.0 : Qbh - Qsb;
            var QvB = areaFanIsOn2 ? fanExhaustRate : 0.0;

            var showerCurtainIsOpen2 = compartment == "BATHROOM1" ? showerCurtainIsOpen[0] : showerCurtainIsOpen[1];
            QshOpen *= showerCurtainIsOpen2 ? 100 : 1;
            // Bathroom balance: source, inflow from the shower, inflow from the house through the
            // door and fan make-up, minus all of these leaving at bathroom concentration.
            return (1.0 / Vb) * (Csource + QshOpen * CshowerConc + (QbhClosed + QvB) * Ch - (QshOpen + QbhClosed + QvB) * Cbath);
        }

        public double CalculateResHouseConcentrationDerivative(double[] sources, double[] concentrations, bool[] areaFanIsOn, bool[] bathroomDoorIsClosed, int numberOfBathrooms)
        {
            // concentrationsInAir are: 
            // 0 concentrationInShower1,
            // 1 concentrationInBathroom1,
            // 2 concentrationInHouse,
            // 3 concentrationInExternal,
            // 4 concentrationInShower2,
            // 5 concentrationInBathroom2

            // sources are residential:
            // 0 cleaningSource,
            // 1 contaminantSource,
            // 2 miscSource,
            // 3 direct from source,
            // 4 cleaningSourceCompartment41, 
            // 5 contaminantSourceCompartment51
            double Csource = sources[2]; // just in house
            // The outdoor concentration comes from the fixed model input, not from compartment
            // slot 3.
            double Cbath1 = concentrations[1];
            double Chouse = concentrations[2];
            double Cexternal = ConcentrationInAir;
            double Cbath2 = 0;

            //Source concentration corrections for air saturation
            Csource = CorrectSourceTermForAirSaturation(Csource, Chouse);
            
            var Qsb1 = Vs1 / Rs1;
            var Qbh1 = Vb1 / Rb1;

            // House set up for one bathroom only  Vmh here is the total of Vh + Vw + Vk (all contribute to Cinf)
            var Qh = Vmh / Rh;
            var areaFanIsOn2 = areaFanIsOn[0];
            var bathroomDoorIsClosed2 = bathroomDoorIsClosed[0];

            // Fan exhaust leaving the bathroom is replaced by outdoor air entering the house, so
            // it appears on both the inflow and outflow side here.
            var QvBnotDoor = areaFanIsOn2 ? fanExhaustRate1 : 0.0;
            var QbhClosed = bathroomDoorIsClosed2 ? 0.0 : Qbh1 - Qsb1;

            if (numberOfBathrooms == 1)
            {
                // Outdoor exchange is reduced by the flow already supplied through an open
                // bathroom door so the total house flow stays at Vmh divided by Rh.
                var QzFixSystem1 = Qh - QbhClosed;
                return (1.0 / Vmh) * (Csource + (QzFixSystem1 + QvBnotDoor) * Cexternal + QbhClosed * Cbath1 - (QzFixSystem1 + QvBnotDoor + QbhClosed) * Chouse);
            }
            // Slot 5 is read only with two bathrooms, so one-bathroom arrays may be shorter than
            // six.
            Cbath2 = concentrations[5];
            var Qsb2 = Vs2 / Rs2;
            var Qbh2 = Vb2 / Rb2;
            // House set up for two bathrooms.  Volume Vmh here is the total of Vh + Vw + Vk (all contribute to Cinf)
            Qh = Vmh / Rh;
            var areaFanIsOn3 = areaFanIsOn[1];
            var bathroomDoorIsClosed3 = bathroomDoorIsClosed[1];

            var QvBnotDoor2 = areaFanIsOn3 ? fanExhaustRate2 : 0.0;
            var QbhClosed2 = bathroomDoorIsClosed3 ? 0.0 : Qbh2 - Qsb2;

            // Both open-door flows are taken out of the outdoor exchange, keeping the total house
            // airflow fixed.
            var QzFixSystem2 = Qh - QbhClosed - QbhClosed2;

            return (1.0 / Vmh) * (Csource + (QzFixSystem2 + QvBnotDoor + QvBnotDoor2) * Cexternal + QbhClosed * Cbath1 + QbhClosed2 * Cbath2 - (QzFixSystem2 + QvBnotDoor + QvBnotDoor2 + QbhClosed + QbhClosed2) * Chouse);
        }//could be a compartment of 3 or 6 here

        /// <summary>
        /// Communal shower balance. The open or closed facility state selects which summed airflow
        /// set applies; volume is the same in both.
        /// </summary>
        public double CalculateCsbShowerConcentrationDerivative(double[] sources, double[] concentrations, bool facilityIsOpen)
        {
            double occupants;
            double Qout, Qin;
            double m, c;
            switch (facilityIsOpen)
            {
                case true:
                    occupants = Vcs;
                    Qout = sumQs_out_open;
                    Qin = sumQbs_in_open;
                    break;

                default:
                    occupants = Vcs;
                    Qout = sumQs_out_closed;
                    Qin = sumQbs_in_closed;
                    break;
            }

            // Source index 1 is the shower source and concentration index 1 the shower air; index
            // 0 is the bathroom air feeding the shower.
            m = sources[1]; // 0: cwSource, 1: shwrSource, 2: swSource, all in shower = 1;
            c = concentrations[1]; // 0: Cbath, 1: Cshwr, all in shower = 1;
            var o = concentrations[0]; // 0: Cbath, 1: Cshwr, other, in same area
            m = CorrectSourceTermForAirSaturation(m, c);

            // Rate of change: outflow at shower concentration, inflow at bathroom concentration,
            // plus the corrected source, all over shower volume.
            return (1.0 / occupants) * (-Qout * c + Qin * o + m);
        }

        /// <summary>
        /// Communal bathroom balance; with no communal shower the shower inflow term is dropped
        /// entirely.
        /// </summary>
        public double CalculateCsbBathroomConcentrationDerivative(double[] sources, double[] concentrations, bool facilityIsOpen, bool hasCommunalShower)
        {
            double occupants;                // Needed to calculate Conc in shower
            double Qmis, Qout, Qins, Qinb, Qinw;     // Needed to calculate Conc in shower
            double m, cshwr, cbath, cex;

            switch (facilityIsOpen)
            {
                case true:
                    occupants = Vcb;
                    Qout = sumQb_out_open;
                    Qins = sumQsb_in_open;
                    Qinb = sumQmb_in_open;
                    Qinw = sumQob_in_open;

                    break;

                default:
                    occupants = Vcb;
                    Qout = sumQb_out_closed;
                    Qins = sumQsb_in_closed;
                    Qinb = sumQmb_in_closed;
                    Qinw = sumQob_in_closed;
                    break;
            }

            m = sources[0];  // mbswSource
            cbath = concentrations[0];
            // Without a communal shower the shower concentration is set to zero, so slot 1 need
            // not exist.
            cshwr = hasCommunalShower ? concentrations[1] : 0.0;
            cex = ConcentrationInAir;
            // The main-building concentration is used as the inflow concentration for the
            // main-building airflow.
            Qmis = ConcentrationInMainBuilding;
            //Source concentration corrections for air saturation
            m = CorrectSourceTermForAirSaturation(m, cbath);

            // Inflows come from the shower, main building and outdoors; outflow leaves at bathroom
            // concentration.
            return hasCommunalShower ? (1.0 / occupants) * (-Qout * cbath + Qins * cshwr + Qinb * Qmis + Qinw * cex + m) : (1.0 / occupants) * (-Qout * cbath + Qinb * Qmis + Qinw * cex + m);
        }

        // Euller method: Final concentration in each compartment is the original concentration plus the rate of change 
        // multiplied by the change in time
        public double[] UpdateComparmentConcentrationsUsingFirstOrderEulerMethod(ModelParameters parameters, int i)
        {
            // Split bool arrays out of jagged array
            var bathroomFanOn = new bool[parameters.NumberOfBathrooms];
            // Door, fan and curtain states are read at the current time step only and held fixed
            // for the whole step.
            var bathroomDoorIsClosedAtTimeStep = new bool[parameters.NumberOfBathrooms];
            var showerCurtainIsOpenAtTimeStep = new bool[parameters.NumberOfBathrooms];
            for (var j = 0; j < parameters.NumberOfBathrooms; j++)
            {
                bathroomFanOn[j] = parameters.Calculations.BathroomFanIsOnAtEachTimeStep[j][i];
                bathroomDoorIsClosedAtTimeStep[j] = parameters.Calculations.BathroomDoorIsClosedAtEachTimeStep[j][i];
                showerCurtainIsOpenAtTimeStep[j] = parameters.Calculations.ShowerCurtainIsOpenAtEachTimeStep[j][i];
            }

            //prepare arguments for CalculateResShowerConcentrationDerivative
            var fanIsInShower = new bool[parameters.NumberOfBathrooms];
            // Only fan locations named exactly "SHOWER1" or "SHOWER2" count as inside the shower;
            // any other location leaves the fan acting on the bathroom.
            fanIsInShower[0] = parameters.ExhaustFan1Location == "SHOWER1";
            if (parameters.NumberOfBathrooms == 2)
            fanIsInShower[1] = parameters.ExhaustFan2Location == "SHOWER2";

            //Start Euler Method
            var currentAirConcentrations = new double[parameters.NumberOfCompartments];
            var derivativeOfConcentrations = new double[parameters.NumberOfCompartments];
            var compartmentContributions = new double[parameters.NumberOfCompartments];
            for (var j = 0; j < parameters.NumberOfCompartments; j++)
            {
                // Arrays are indexed [compartment][timeStep], so step i must already be filled
                // before this call.
                currentAirConcentrations[j] = parameters.Calculations.CompartmentAirConcentrationsUGM3[j][i];
                compartmentContributions[j] = parameters.Calculations.TotalCompartmentContributions[j][i];
            }

            derivativeOfConcentrations[0] = CalculateResShowerConcentrationDerivative(compartmentContributions, currentAirConcentrations, bathroomFanOn, bathroomDoorIsClosedAtTimeStep, "SHOWER1", fanIsInShower, showerCurtainIsOpenAtTimeStep);
            derivativeOfConcentrations[1] = CalculateResBathroomConcentrationDerivative(compartmentContributions, currentAirConcentrations, bathroomFanOn, bathroomDoorIsClosedAtTimeStep, "BATHROOM1", showerCurtainIsOpenAtTimeStep);
            derivativeOfConcentrations[2] = CalculateResHouseConcentrationDerivative(compartmentContributions, currentAirConcentrations, bathroomFanOn, bathroomDoorIsClosedAtTimeStep, parameters.NumberOfBathrooms);
            // Slot 3 is the outdoor compartment and is held constant.
            derivativeOfConcentrations[3] = 0; // we dont change the external concentration

            if (parameters.NumberOfBathrooms == 2)
            {
                derivativeOfConcentrations[4] = CalculateResShowerConcentrationDerivative(compartmentContributions, currentAirConcentrations, bathroomFanOn, bathroomDoorIsClosedAtTimeStep, "SHOWER2", fanIsInShower, showerCurtainIsOpenAtTimeStep);
                derivativeOfConcentrations[5] = CalculateResBathroomConcentrationDerivative(compartmentContributions, currentAirConcentrations, bathroomFanOn, bathroomDoorIsClosedAtTimeStep, "BATHROOM2", showerCurtainIsOpenAtTimeStep);
            }

            //Euler method final iteration
            var finalConcentrations = new double[parameters.NumberOfCompartments];
            for (var j = 0; j < parameters.NumberOfCompartments; j++)
            {
                // Forward Euler: new value is current value plus slope times the step. Example: 50
                // plus a slope of 2 over a step of 0.1 gives 50.2.
                finalConcentrations[j] = currentAirConcentrations[j] + (derivativeOfConcentrations[j] * Delta_t);
            }
            return finalConcentrations;
        }

        public double[] UpdateComparmentConcentrationsUsingFourthOrderRungeKuttaMethod(ModelParameters parameters, int i)
        {
            // concentrationsInAir are: 
            // 0 Comp1 (SHOWER1),
            // 1 Comp2 (BATHROOM1),
            // 2 Comp3 (HOUSE),
            // 3 concentrationInExternal,
            // 4 Comp4(SHOWER2),
            // 5 Comp5 (BATHROOM2)

            var k = new double[4][];
            // k holds four slope estimates per compartment, each already multiplied by the time
            // step.
            for (var j = 0; j < 4; j++)
            {
                k[j] = new double[parameters.NumberOfCompartments];
            }

            var bathroomFanOn = new bool[parameters.NumberOfBathrooms];
            var bathroomDoorIsClosedAtTimeStep = new bool[parameters.NumberOfBathrooms];
            var showerCurtainIsOpenAtTimeStep = new bool[parameters.NumberOfBathrooms];
            for (var j = 0; j < parameters.NumberOfBathrooms; j++)
            {
                bathroomFanOn[j] = parameters.Calculations.BathroomFanIsOnAtEachTimeStep[j][i];
                bathroomDoorIsClosedAtTimeStep[j] = parameters.Calculations.BathroomDoorIsClosedAtEachTimeStep[j][i];
                showerCurtainIsOpenAtTimeStep[j] = parameters.Calculations.ShowerCurtainIsOpenAtEachTimeStep[j][i];
            }

            //prepare arguments for CalculateResShowerConcentrationDerivative
            var fanIsInShower = new bool[parameters.NumberOfBathrooms];
            fanIsInShower[0] = parameters.ExhaustFan1Location == "SHOWER1";
            if (parameters.NumberOfBathrooms == 2)
            fanIsInShower[1] = parameters.ExhaustFan2Location == "SHOWER2";


            var currentAirConcentrations = new double[parameters.NumberOfCompartments];
            var derivativeOfConcentrations = new double[parameters.NumberOfCompartments];
            var compartmentContributions = new double[parameters.NumberOfCompartments];

            for (var j = 0; j < parameters.NumberOfCompartments; j++)
            {
                currentAirConcentrations[j] = parameters.Calculations.CompartmentAirConcentrationsUGM3[j][i];
                compartmentContributions[j] = parameters.Calculations.TotalCompartmentContributions[j][i];
            }

            // local array for weighing/averaging of slopes
            var weights = new[] { 0.5, 0.5, 1 };

            // Start Rk4
            for (var j = 0; j < 4; j++)
            {
                // Sources and door, fan and curtain states stay fixed across all four stages; only
                // the concentrations move.
                derivativeOfConcentrations[0] = CalculateResShowerConcentrationDerivative(compartmentContributions, currentAirConcentrations, bathroomFanOn, bathroomDoorIsClosedAtTimeStep, "SHOWER1", fanIsInShower, showerCurtainIsOpenAtTimeStep);
                derivativeOfConcentrations[1] = CalculateResBathroomConcentrationDerivative(compartmentContributions, currentAirConcentrations, bathroomFanOn, bathroomDoorIsClosedAtTimeStep, "BATHROOM1", showerCurtainIsOpenAtTimeStep);
                derivativeOfConcentrations[2] = CalculateResHouseConcentrationDerivative(compartmentContributions, currentAirConcentrations, bathroomFanOn, bathroomDoorIsClosedAtTimeStep, parameters.NumberOfBathrooms);
                derivativeOfConcentrations[3] = 0.0;
                if (parameters.NumberOfBathrooms == 2)
                {
                    derivativeOfConcentrations[4] = CalculateResShowerConcentrationDerivative(compartmentContributions, currentAirConcentrations, bathroomFanOn, bathroomDoorIsClosedAtTimeStep, "SHOWER2", fanIsInShower, showerCurtainIsOpenAtTimeStep);
                    derivativeOfConcentrations[5] = CalculateResBathroomConcentrationDerivative(compartmentContributions, currentAirConcentrations, bathroomFanOn, bathroomDoorIsClosedAtTimeStep, "BATHROOM2", showerCurtainIsOpenAtTimeStep);
                }
                for (var cmp = 0; cmp < parameters.NumberOfCompartments; cmp++)
                {
                    k[j][cmp] = derivativeOfConcentrations[cmp] * Delta_t;
                    if (j < 3)
                    {
                        // Each trial state starts from the stored step-i value, not from the
                        // previous trial state, so stages do not compound.
                        currentAirConcentrations[cmp] = parameters.Calculations.CompartmentAirConcentrationsUGM3[cmp][i] + k[j][cmp] * weights[j];
                    }
                }
            }

            var finalConcentrations = new double[parameters.NumberOfCompartments];

            for (var j = 0; j < parameters.NumberOfCompartments; j++)
            {
                // update to reflect new concentration for each compartment
                finalConcentrations[j] = parameters.Calculations.CompartmentAirConcentrationsUGM3[j][i];
                // Weighted sum 1/6, 1/3, 1/3, 1/6 of the four increments. Example: increments 6,
                // 3, 3, 6 give 1 + 1 + 1 + 1 = 4.
                finalConcentrations[j] += k[0][j] / 6 + k[1][j] / 3 + k[2][j] / 3 + k[3][j] / 6;
            }
            return finalConcentrations;
        }

        /// <summary>
        /// RK4 step for the shared washroom, following the same staging as the residential RK4
        /// above.
        /// </summary>
        public double[] UpdateCsbFacilityCompartmentConcentrations(ModelParameters parameters, ModelParameterCalculations calculations, int timeStep)
        {
            var k = new double[4][];
            for (var j = 0; j < 4; j++)
                k[j] = new double[parameters.NumberOfCompartmentsWithVariableConcentrations];

            var currentAirConcentrations = new double[parameters.NumberOfCompartmentsWithVariableConcentrations];
            var derivativeOfConcentrations = new double[parameters.NumberOfCompartmentsWithVariableConcentrations];
            var cConc = new double[parameters.NumberOfCompartmentsWithVariableConcentrations];


            for (var j = 0; j < parameters.NumberOfCompartmentsWithVariableConcentrations; j++)
            {
                currentAirConcentrations[j] = calculations.CompartmentAirConcentrationsUGM3[j][timeStep]; // Initial compartment concentrations Cm, Ch, and Cof
                cConc[j] = calculations.TotalCompartmentContributions[j][timeStep];
            }

            // The facility counts as open on the half-open interval from the opening step up to
            // but not including the closing step.
            var isFacilityOpen = timeStep >= parameters.FacilityOpenTimeStep && timeStep < parameters.FacilityClosedTimeStep;

            // local array for weighing/averaging of slopes
            var w = new[] { 0.5, 0.5, 1.0 };

            for (var i = 0; i < 4; i++)
            {
                // Slot 0 is always the bathroom; slot 1 is updated only when a communal shower
                // exists.
                derivativeOfConcentrations[0] = CalculateCsbBathroomConcentrationDerivative(cConc, currentAirConcentrations, isFacilityOpen, parameters.CsbScenario.HasCommunalShower);
                if (parameters.CsbScenario.HasCommunalShower)
                { derivativeOfConcentrations[1] = CalculateCsbShowerConcentrationDerivative(cConc, currentAirConcentrations, isFacilityOpen); }

                for (var cmp = 0; cmp < parameters.NumberOfCompartmentsWithVariableConcentrations; cmp++)
                {
                    k[i][cmp] = derivativeOfConcentrations[cmp] * Delta_t;
                    if (i < 3)
                    {
                        // Trial states are rebuilt from the stored value at this time step for
                        // every stage.
                        currentAirConcentrations[cmp] = calculations.CompartmentAirConcentrationsUGM3[cmp][timeStep] + k[i][cmp] * w[i]; // update cm, ch, and cof individually for CALC of NEXT concentration
                    }
                }
            }

            var finalConcentrations = new double[parameters.NumberOfCompartmentsWithVariableConcentrations];
            for (var cmp = 0; cmp < parameters.NumberOfCompartmentsWithVariableConcentrations; cmp++)
            {
                finalConcentrations[cmp] = calculations.CompartmentAirConcentrationsUGM3[cmp][timeStep];
                finalConcentrations[cmp] += k[0][cmp] / 6 + k[1][cmp] / 3 + k[2][cmp] / 3 + k[3][cmp] / 6;
            }

            return finalConcentrations;
        }

        // MassReleased(m)=Cw*Fm*Remains Constant (assuming the WFR remains constant over the love of the event)
        public double GetShowerMassReleased(string applianceType, double duration) => ConcentrationInWater * Fs * (applianceType == "FACILITYSHOWER" ? WFRfs : (applianceType == "SHOWER1" ? WFRs1 : WFRs2)) * duration;

        // MassReleased(mt)=Cw*Fb*Pt*Vt
        public double GetBathTubMassReleased(String applianceType) => (ConcentrationInWater * Fbt) * (applianceType == "BATHTUB1" ? Vbt1 : Vbt2);

        public double GetBathroomSinkMassReleased(String applianceType, double duration)
        {
            // Any sink type other than the facility sink or "BATHSINK1" uses the second sink rate.
            var WFRbs = applianceType == "FACILITYBATHSINK" ? WFRfbs : (applianceType == "BATHSINK1" ? WFRbs1 : WFRbs2);
            return ConcentrationInWater * WFRbs * Fbs * duration;
        }

        // MassReleased(mk)=Cw*WFRul*Fks*Dus
        public double GetKitchenSinkMassReleased() => ConcentrationInWater * WFRks * Fks * Dks;

        // MassReleased(mcw)=Cw*Vpc*Fcw
        public double GetWasherMassReleased(bool isCloth) => isCloth ? ConcentrationInWater * VPCcw * Fcw : ConcentrationInWater * VPCdw * Fdw;

        // MassReleased(mft)=Cw*Vpc*Fft*Pts
        public double GetToiletMassReleased(string applianceType) => ConcentrationInWater * (applianceType == "FACILITYTOILET" ? VPFft : (applianceType == "TOILET1" ? VPFt1 : VPFt2)) * Ft;

        public double GetUtilitySinkMassReleased() => ConcentrationInWater * Vus * Fks;

        /// <summary>
        /// Example: permeability 0.01 and molecular weight 100 give 0.01 times 10 over 2.6, about
        /// 0.0385.
        /// </summary>
        public double CalculateB(DermalParameters p)
        {
            var Kp = p.PermeabilityCoeff;
            var MW = p.MolecularWeight;
            return Kp * Math.Sqrt(MW) / 2.6;
        }

        public double CalculateTauEvent(DermalParameters p)
        {
            var MW = p.MolecularWeight;
            // Example: molecular weight 100 gives 10 to the power 0.56, about 3.63, times 0.105,
            // about 0.381.
            return 0.105 * Math.Pow(10, 0.0056 * MW);
        }

        public double CalculateTStar(DermalParameters p)
        {
            var B = p.CoeffRatioB;
            var tauEvent = p.TauEvent;
            var oneMinusB = 1 + B;
            var TStarIfBsmall = (1 + 3 * B + 3 * B * B) / (3 * oneMinusB);
            var complexSqrtPolynomial = 2 * oneMinusB * oneMinusB / Math.PI - TStarIfBsmall;
            // At B of 0.6 or less the time is a fixed 2.4 lag times; above it the square-root
            // expression applies and gives NaN if its argument goes negative.
            return B <= 0.6 ? 2.4 * tauEvent : 6 * tauEvent * (complexSqrtPolynomial - Math.Sqrt(complexSqrtPolynomial * complexSqrtPolynomial - TStarIfBsmall * TStarIfBsmall));
        }

        public double CalculateResCw(ApplianceTimes applianceTimes, ModelParameters parameters)
        {
            // initial values arrangement
            var cLimit = parameters.ConcentrationInWater;

            // Concentration in compartment where appliance is located
            double Ctr;
            double Ctr2;
            double Climit;

            var cOccupantExposure = 0.0;

            // Start and duration are in minutes and converted to steps. Example: start 3.2 minutes
            // at 10 steps per minute is step 32; duration 4.3 rounds up to 5 minutes, so the end
            // is step 82 and the count is 50.
            var startTimeStep = (int)Math.Round(applianceTimes.ApplianceStartTime * parameters.TimeStepsPerMinute);
            var duration = (int)Math.Ceiling((double)applianceTimes.ApplianceDuration.Value);

            var endTimeStep = startTimeStep + (int)Math.Round(duration * parameters.TimeStepsPerMinute);
            var timeStepsEquallingDuration = endTimeStep - startTimeStep;

        //Residential
            if (applianceTimes.ApplianceType == "SHOWER1" || applianceTimes.ApplianceType == "SHOWER2" )
            {
                var xAppType = applianceTimes.ApplianceType == "SHOWER1" ? 0 : 4;
                for (var i = startTimeStep; i < endTimeStep; i++)
                {
                    Ctr = parameters.Calculations.CompartmentAirConcentrationsAveraged[xAppType][i] / 1000; // divide by 1000 to go from ug/L to mg/L
                    // Water concentration at the skin blends untouched water with water in
                    // equilibrium with shower air, weighted by the release fraction, and never
                    // exceeds the supplied concentration.
                    Climit = Math.Min((cLimit * (1 - Fs)) + (Ctr / HLC * Fs), cLimit);
                    // Each step adds its share of the midpoint of supplied and limited
                    // concentration, so the loop yields a time average. Example: 2 and 1.5 over
                    // four steps add 1.75/4 each, giving 1.75.
                    cOccupantExposure = cOccupantExposure + ((cLimit + Climit) / 2) / timeStepsEquallingDuration ;
                }
            }
 
          else if (applianceTimes.ApplianceType == "BATHTUB1" || applianceTimes.ApplianceType == "BATHTUB2")
            {
                // A bathtub reads the bathroom slot when it is located in its own bathroom and
                // otherwise the matching shower slot.
                var xAppType = applianceTimes.ApplianceType == "BATHTUB1" ? (parameters.BathTub1Location == "BATHROOM1" ? 1 : 0) : (parameters.BathTub2Location == "BATHROOM2" ? 5 : 4);
                for (var i = startTimeStep; i < endTimeStep; i++)
                {
                    Ctr2 = parameters.Calculations.CompartmentAirConcentrationsAveraged[xAppType][i] / 1000;
                    Climit = Math.Min(cLimit * (1 - Fbt) + Ctr2 / HLC * Fbt, cLimit);
                    cOccupantExposure = cOccupantExposure + (cLimit + Climit) / 2 / timeStepsEquallingDuration ;
                }
            }
            else if (applianceTimes.ApplianceType == "BATHSINK1" || applianceTimes.ApplianceType == "BATHSINK2")
            {
                var xAppType = applianceTimes.ApplianceType == "BATHSINK1" ? 1 : 5;
                for (var i = startTimeStep; i < endTimeStep; i++)
                {
                    Ctr2 = parameters.Calculations.CompartmentAirConcentrationsAveraged[xAppType][i] / 1000;
                    Climit = Math.Min(cLimit * (1 - Fbs) + Ctr2 / HLC * Fbs, cLimit);
                    cOccupantExposure = cOccupantExposure + (cLimit + Climit) / 2 / timeStepsEquallingDuration;
                }
            }

            else if (applianceTimes.ApplianceType == "KITCHENSINK")
            {
                var xAppType = 2;
                for (var i = startTimeStep; i < endTimeStep; i++)
                {
                    Ctr2 = parameters.Calculations.CompartmentAirConcentrationsAveraged[xAppType][i] / 1000;
                    Climit = Math.Min(cLimit * (1 - Fks) + Ctr2 / HLC * Fks, cLimit);
                    cOccupantExposure = cOccupantExposure + (cLimit + Climit) / 2 / timeStepsEquallingDuration ;
                }
            }
 
 
            // Types not matched above return zero exposure.
            return  cOccupantExposure / 1000000;
         }


        //Community
        public double CalculateCsbCw(CsbPersonActivityPattern activityPattern, ModelParameters parameters, int mcIteration, bool isShower, ModelParameterCalculations calculations)
        {
            // initial values arrangement
            var cLimit = parameters.ConcentrationInWater; //concentrationOfChemicalInWaterMGL;
            var Ctr = 0.0;
            var stepOne = 0;
            var Climit = 0.0;
            int startTimeStep;
            int endTimeStep;
            int timeStepsEquallingDuration;
            var cOccupantExposure = 0.0;
            if (isShower)
            {
                startTimeStep = activityPattern.ShowerStartTime;
                // The shower period ends when the person enters the locker room, so that step is
                // excluded.
                endTimeStep = activityPattern.StartTimeInLockerRoomAfterShower;
                timeStepsEquallingDuration = endTimeStep - startTimeStep;
                for (var t = startTimeStep; t < endTimeStep; t++)
                {
                    // Slot 1 is the communal shower air; slot 0 is the bathroom.
                    Ctr = calculations.CompartmentAirConcentrationsAveraged[stepOne + 1 /*always 1 for shower*/ ][t] / 1000; //in shower compartment, ug/L
                    Climit = Math.Min(cLimit * (1 - Fs) + Ctr / HLC * Fs, cLimit);
                    cOccupantExposure = cOccupantExposure + ((cLimit + Climit) / 2) / timeStepsEquallingDuration;
                }
            }
            else //bathroomSink
            {
                startTimeStep = activityPattern.BathroomSinkStartTime;
                endTimeStep = activityPattern.BathroomSinkStartTime + activityPattern.BathroomSinkDuration;
                timeStepsEquallingDuration = endTimeStep - startTimeStep;
                for (var t = startTimeStep; t < endTimeStep; t++)
                {
                    Ctr = calculations.CompartmentAirConcentrationsAveraged[0][t] / 1000; //in bathroom compartment, ug/L
                    Climit = Math.Min((cLimit * (1 - Fbs)) + Ctr / HLC * Fbs, cLimit);
                    cOccupantExposure = cOccupantExposure + ((cLimit + Climit) / 2) / timeStepsEquallingDuration;
                }
            }
            return cOccupantExposure / 1000000;
        }


        // ============== *NEW* CALCULATE DERMAL PARAMETER FUNCTIONS ==============
        public double CalculateDAEvent(DermalParameters p)
        {
            var Kp_sc = p.PermeabilityCoeff;
            var Csc0 = p.CalcConcentrationInWater;
            var fa = p.FractionAbsorbed;
            var B = p.CoeffRatioB;
            var oneMinusB = 1 + B;
            var tSc = p.EventDuration;
            var TStar = p.TStar;
            var tauEvent = p.TauEvent;
            var chemical_type = p.ChemicalType;

            // Only "Organic" and "Inorganic" are handled; any other chemical type returns zero.
            if (chemical_type == "Organic")
            {
                // A NaN lag time from the square-root branch is passed through rather than used in
                // the comparison.
                if (double.IsNaN(TStar))
                {
                    return double.NaN;
                }
                else if (tSc <= TStar)
                {
                    // Short events, up to the lag time, use the square-root-of-time dose form.
                    return 2.0 * fa * Kp_sc * Csc0 * Math.Sqrt(6.0 * tauEvent * tSc / Math.PI);
                }
                else
                {
                    // Longer events use the steady-state form linear in event duration plus a lag
                    // term.
                    return fa * Kp_sc * Csc0 * (tSc / oneMinusB + 2.0 * tauEvent * ((1 + 3.0 * B + 3.0 * B * B) / (oneMinusB * oneMinusB)));
                }
            }
            else if (chemical_type == "Inorganic")
            {
                // Inorganic dose is concentration times permeability times duration. Example: 2
                // times 0.001 times 0.5 gives 0.001.
                return Csc0 * Kp_sc * tSc;
            }
            return 0.0;
        }

        public double CalculateDAD(DermalParameters p)
        {
            var SAf = p.SurfaceAreaForCalculations;
            var BW = p.BodyWeight;
            var DAevent = p.DermalDosePerEvent;
            // Dose per event scaled by skin area and divided by body weight; a zero body weight
            // gives a non-finite result.
            var result = DAevent * SAf / BW;
            return result;
        }

        public double CalculateADD(DermalParameters p)
        {
            var dAbsD = p.DermalAbsorbedDose;
            var gu = p.FractionAbsorbedInGastrointestinalTract;
            var result = dAbsD / gu;
            return result;
        }

        /// <summary>
        /// Keys match the parameter names; duration is needed only for flow-rate keys and is cast
        /// from nullable, so a null duration throws there. Unknown keys return zero.
        /// </summary>
        public double CalculateWaterUse(string type, double? duration = 0.0)
        {
            switch (type)
            {
                case "WFRs1":
                    return WFRs1 * (double)duration;
                case "WFRs2":
                    return WFRs2 * (double)duration;
                case "Vbt1":
                    return Vbt1;
                case "Vbt2":
                    return Vbt2;
                case "WFRbs1":
                    return WFRbs1 * (double)duration;
                case "WFRbs2":
                    return WFRbs2 * (double)duration;
                case "VPFt1":
                    return VPFt1;
                case "VPFt2":
                    return VPFt2;
                case "VPCcw":
                    return VPCcw;
                case "VPCdw":
                    return VPCdw;
                case "WFRks":
                    // Kitchen sink use takes its stored duration, not the argument.
                    return WFRks * Dks;
                case "Vus":
                    return Vus;
                default:
                    return 0.0;
            }
        }
    }
}
