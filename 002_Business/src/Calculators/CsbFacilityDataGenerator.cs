/*
 * Derives ventilation figures for a facility with bathroom and optional communal shower
 * compartments from a person count. Appliance counts feed compartment volumes, and counts and
 * volumes feed the exhaust and supply rates. CalculateFacilityAirflowParameters then builds two
 * dictionaries, one for the open and one for the closed state, from values already stored in
 * ModelParameters. The pairwise flows are added in dependency order, and each per-compartment
 * total reads the flows entered before it. Negative pairwise flows are treated as flow in the
 * reverse direction when the totals are summed.
 */
namespace Business.Calculators
{
    using System;
    using System.Collections.Generic;
    using BusinessObjects;

    public class CsbFacilityDataGenerator
    {
        /// <summary>
        /// Returns a fixed value. Both compartment volumes are scaled by it, and the OASR and CBTER
        /// rates divide volumes by it again.
        /// </summary>
        public double GetCeilingHeight()
        {
            double heightFromFile = 2.4383999219712025; // Units in meters

            return heightFromFile;
        }

        /**
         * Number of appliances is only calculated from facility type
         */
        public int GetApplianceCount(int noOfPersons, string applianceType)
        {
            // Any applianceType other than the three handled strings returns -1.
            int numberOfAppliance = -1;

            if (applianceType == "FACILITYSHOWER")
            {
                // One shower per ten persons, rounded up: 25 persons gives 3 and 0 persons gives
                // 0.
                numberOfAppliance = (int)Math.Ceiling((double)noOfPersons / 10);
            }
            else if (applianceType == "FACILITYTOILET")
            {
                // Tiered table up to 150 persons. Above that, one more toilet per 40 persons or
                // part thereof: 151 and 190 both give 7, and 191 gives 8.
                if (noOfPersons <= 15)
                {
                    numberOfAppliance = 1;
                }
                else if (noOfPersons <= 35)
                {
                    numberOfAppliance = 2;
                }
                else if (noOfPersons <= 55)
                {
                    numberOfAppliance = 3;
                }
                else if (noOfPersons <= 80)
                {
                    numberOfAppliance = 4;
                }
                else if (noOfPersons <= 110)
                {
                    numberOfAppliance = 5;
                }
                else if (noOfPersons <= 150)
                {
                    numberOfAppliance = 6;
                }
                else
                {
                    numberOfAppliance = 6 + (int)Math.Ceiling(((double)noOfPersons - 150) / 40);
                }
            }
            else if (applianceType == "FACILITYBATHSINK")
            {
                // Above 80 persons, one more sink per 80 or part thereof: 81 and 160 give 3, and
                // 161 gives 4.
                if (noOfPersons <= 40)
                {
                    numberOfAppliance = 1;
                }
                else if (noOfPersons <= 80)
                {
                    numberOfAppliance = 2;
                }
                else
                {
                    numberOfAppliance = 2 + (int)Math.Ceiling(((double)noOfPersons - 80) / 80);
                }
            }

            return numberOfAppliance;
        }

        /**
         * Volume of either the whole CSB complex or the bathroom, depending on the
         * input volumeType ("Vcs" or "Vcb")
         */
        public double GetCompartmentVolume(int noOfPersons, string volumeType)
        {
            // Any volumeType other than "Vcs" takes the bathroom branch, so -1 is never returned.
            double volume = -1;

            if (volumeType == "Vcs")
            {   // same thing as calculating the volume of /one/ shower
                // Two units per shower times ceiling height. For example, 25 persons gives 3
                // showers, and 3 × 2 × 2.4384 ≈ 14.63.
                int numberOfShowers = GetApplianceCount(noOfPersons, "FACILITYSHOWER");
                volume = numberOfShowers * 2 * GetCeilingHeight();
            }
            else
            {
                int numberOfToilets = GetApplianceCount(noOfPersons, "FACILITYTOILET");
                volume = 8064 * GetCeilingHeight(); // the 'lounge' before the first toilet
                // Each toilet beyond the first adds 2.4 × 56 × 30 = 4032 to the base 8064 before
                // scaling by height.
                volume += ((double)numberOfToilets - 1) * 2.4 * 56 * 30 * GetCeilingHeight(); // each toilet/sink bit after the first one
                // Divides by 12 twice and by 3.28084 twice. Worked through for 20 persons (2
                // toilets): (8064 + 4032) × 2.4384 ≈ 29494.9, then /144 ≈ 204.83, then /10.764 ≈
                // 19.03.
                volume = volume / 12d / 12d / 3.28084 / 3.28084; // convert feet^3 to meters^3
            }

            return volume;
        }

        /**
         * Volumetric Exhaust or Supply Rate (in m^3/h)
         */
        public double GetAirExhaustOrSupplyRate(int noOfPersons, string airflowType, bool hasCommunalShower)
        {
            // Any airflowType other than "OASR" or "CBTER" is computed as the shower exhaust rate,
            // so -1 is never returned.
            double calculatedValue = -1;

            if (airflowType == "OASR")
            {
                double cs = 0; // sum of ( compartment volume * compartment air supply rate )
                cs += GetCompartmentVolume(noOfPersons, "Vcb");
                if (hasCommunalShower)
                {
                    cs += GetCompartmentVolume(noOfPersons, "Vcs");
                }

                // Sums the bathroom volume and, with a communal shower, the shower volume. The sum
                // is divided by ceiling height and multiplied by 1.2 and 60.
                calculatedValue = (cs / GetCeilingHeight()) * 1.2 * 60;
            }
            else if (airflowType == "CBTER")
            {
                int numberOfToilets = GetApplianceCount(noOfPersons, "FACILITYTOILET");
                double Vcb = GetCompartmentVolume(noOfPersons, "Vcb");
                // The ternary picks 12.5 for a single toilet and 25 per toilet otherwise, and 60
                // multiplies the chosen value. One toilet gives 750 and two give 3000.
                double value1 = ((numberOfToilets == 1) ? 12.5 : 25 * numberOfToilets) * 60;
                // The volume-based term only applies with a communal shower. Otherwise the
                // toilet-based value always wins the Max.
                double value2 = hasCommunalShower ? (Vcb / GetCeilingHeight()) * 2.5 * 60 : 0;
                calculatedValue = Math.Max(value2, value1);
            }
            else // CSTER
            {
                int numberOfShowers = GetApplianceCount(noOfPersons, "FACILITYSHOWER");
                // Ten per shower times 60. For example, 3 showers give 1800.
                calculatedValue = numberOfShowers * 10 * 60;
            }

            return calculatedValue;
        }

        /**
         * Calculate Airflow to/from facility compartments
         * i.e. the fields from the "Facility simulation" table of the FACILITY_DATA tab
         */
        public void CalculateFacilityAirflowParameters(ModelParameters parameters)
        {
            // Fresh dictionaries on every call, so repeated calls recompute rather than hitting
            // duplicate-key exceptions from Add. ApplianceParameters must already hold OASR and
            // CBTER, plus CSTER when there is a communal shower. Volumes and ResidenceTimes must
            // hold the Vcb/Rcb keys, and the Vcs/Rcs keys when there is a shower. Otherwise
            // KeyNotFoundException is thrown.
            parameters.AirflowsFacilityOpen = new Dictionary<string, double>();
            parameters.AirflowsFacilityClosed = new Dictionary<string, double>();

            // OS7, OS10 (from FACILITY_DATA tab)
            parameters.AirflowsFacilityOpen.Add("Qob", parameters.ApplianceParameters["OASR"]);
            parameters.AirflowsFacilityOpen.Add("Qbo", parameters.ApplianceParameters["CBTER"]);

            // OU7, OU10 (from FACILITY_DATA tab)
            parameters.AirflowsFacilityClosed.Add("Qob", 0);
            parameters.AirflowsFacilityClosed.Add("Qbo", 0);

            if (parameters.CsbScenario.HasCommunalShower)
            {   // OS9, OU9
                // Qso must be present before Qsb is computed, because the open Qsb subtracts it.
                parameters.AirflowsFacilityOpen.Add("Qso", parameters.ApplianceParameters["CSTER"]);
                parameters.AirflowsFacilityClosed.Add("Qso", 0);
            }

            if (parameters.CsbScenario.HasCommunalShower)
            {   // OS8
                // Shower-side flows are only added with a communal shower. The bathroom and total
                // formulas check the same flag, so they never look up these keys when they are
                // absent.
                parameters.AirflowsFacilityOpen.Add("Qsb", CalculateAirflowShowerToBathroom(
                    parameters.AirflowsFacilityOpen, 
                    parameters.Volumes, 
                    parameters.ResidenceTimes,
                    true));

                parameters.AirflowsFacilityClosed.Add("Qsb", CalculateAirflowShowerToBathroom(
                    parameters.AirflowsFacilityClosed, 
                    parameters.Volumes, 
                    parameters.ResidenceTimes,
                    false));

                parameters.AirflowsFacilityOpen.Add("Qbs", CalculateAirflowBathroomToShower(
                    parameters.AirflowsFacilityOpen,
                    parameters.Volumes,
                    parameters.ResidenceTimes,
                    true));

                parameters.AirflowsFacilityClosed.Add("Qbs", CalculateAirflowBathroomToShower(
                    parameters.AirflowsFacilityClosed,
                    parameters.Volumes,
                    parameters.ResidenceTimes,
                    false));
            }

            // Needs Qob, and Qsb when there is a shower, both already added above.
            parameters.AirflowsFacilityOpen.Add("Qmb", CalculateAirflowMainBuildingToBathroom(
                parameters.AirflowsFacilityOpen,
                parameters.Volumes,
                parameters.ResidenceTimes,
                true,
                parameters.CsbScenario.HasCommunalShower));

            parameters.AirflowsFacilityClosed.Add("Qmb", CalculateAirflowMainBuildingToBathroom(
                parameters.AirflowsFacilityClosed,
                parameters.Volumes,
                parameters.ResidenceTimes,
                false,
                parameters.CsbScenario.HasCommunalShower));

            // Needs Qbo, and Qbs when there is a shower, both already added above.
            parameters.AirflowsFacilityOpen.Add("Qbm", CalculateAirflowBathroomToMainBuilding(
                parameters.AirflowsFacilityOpen,
                parameters.Volumes,
                parameters.ResidenceTimes,
                true,
                parameters.CsbScenario.HasCommunalShower));

            parameters.AirflowsFacilityClosed.Add("Qbm", CalculateAirflowBathroomToMainBuilding(
                parameters.AirflowsFacilityClosed,
                parameters.Volumes,
                parameters.ResidenceTimes,
                false,
                parameters.CsbScenario.HasCommunalShower));

            if (parameters.CsbScenario.HasCommunalShower)
            {
                // The totals come last because they only read the pairwise flows entered above.
                parameters.AirflowsFacilityOpen.Add("SumQs_out", CalculateTotalAirflowOutOfShower(
                    parameters.AirflowsFacilityOpen, 
                    true));

                parameters.AirflowsFacilityClosed.Add("SumQs_out", CalculateTotalAirflowOutOfShower(
                    parameters.AirflowsFacilityClosed,
                    false));

                parameters.AirflowsFacilityOpen.Add("SumQbs_in", CalculateTotalAirflowBathroomToShower(
                    parameters.AirflowsFacilityOpen,
                    true));

                parameters.AirflowsFacilityClosed.Add("SumQbs_in", CalculateTotalAirflowBathroomToShower(
                    parameters.AirflowsFacilityClosed,
                    false));

                parameters.AirflowsFacilityOpen.Add("SumQsb_in", CalculateTotalAirflowShowerToBathroom(
                    parameters.AirflowsFacilityOpen));

                parameters.AirflowsFacilityClosed.Add("SumQsb_in", CalculateTotalAirflowShowerToBathroom(
                    parameters.AirflowsFacilityClosed));
            }

            parameters.AirflowsFacilityOpen.Add("SumQmb_in", CalculateTotalAirflowMainBuildingToBathroom(
                parameters.AirflowsFacilityOpen,
                true));

            parameters.AirflowsFacilityClosed.Add("SumQmb_in", CalculateTotalAirflowMainBuildingToBathroom(
                parameters.AirflowsFacilityClosed,
                false));

            parameters.AirflowsFacilityOpen.Add("SumQob_in", CalculateTotalAirflowOutdoorsToBathroom(
                parameters.AirflowsFacilityOpen,
                true));

            parameters.AirflowsFacilityClosed.Add("SumQob_in", CalculateTotalAirflowOutdoorsToBathroom(
                parameters.AirflowsFacilityClosed,
                false));

            // Reads Qbm, Qbs, Qbo and Qsb, so it must stay after all of them.
            parameters.AirflowsFacilityOpen.Add("SumQb_out", CalculateTotalAirflowOutOfBathroom(
                parameters.AirflowsFacilityOpen,
                true,
                parameters.CsbScenario.HasCommunalShower));

            parameters.AirflowsFacilityClosed.Add("SumQb_out", CalculateTotalAirflowOutOfBathroom(
                parameters.AirflowsFacilityClosed,
                false,
                parameters.CsbScenario.HasCommunalShower));
        }

        /**
         * (OS8)
         * Airflow from the Shower to the Bathroom (m^3/h)
         */
        public double CalculateAirflowShowerToBathroom(Dictionary<string, double> airflows, 
            Dictionary<string, double> volumes, Dictionary<string, double> residenceTimes,
            bool facilityIsOpen)
        {
            if (facilityIsOpen)
            {
                // Shower turnover minus what leaves to the outdoors. A result below zero means net
                // flow from the bathroom into the shower. For example, a turnover of 1000 with Qso
                // 1800 gives -800.
                return (volumes["Vcs"] / residenceTimes["Rcs_o"]) - airflows["Qso"];
            }
            else
            {
                return volumes["Vcs"] / residenceTimes["Rcs_c"];
            }
        }

        /**
         * (OS9)
         * Convective Airflow From the Bathroom to the Shower (m^3/h)
         */
        public double CalculateAirflowBathroomToShower(Dictionary<string, double> airflows,
            Dictionary<string, double> volumes, Dictionary<string, double> residenceTimes,
            bool facilityIsOpen)
        {
            if (facilityIsOpen)
            {
                // The airflows argument is not read. The flow equals the full shower turnover for
                // the chosen state.
                return volumes["Vcs"] / residenceTimes["Rcs_o"];
            }
            else
            {
                return volumes["Vcs"] / residenceTimes["Rcs_c"];
            }
        }

        /**
         * (OS10)
         * Convective Airflow From the Bathroom to the Main Building (m^3/h)
         */
        public double CalculateAirflowBathroomToMainBuilding(Dictionary<string, double> airflows,
            Dictionary<string, double> volumes, Dictionary<string, double> residenceTimes,
            bool facilityIsOpen, bool hasCommunalShower)
        {
            // Bathroom turnover minus the flow already leaving to the shower (with a shower) and
            // to the outdoors (when open). A negative result is treated downstream as reverse flow
            // into the bathroom.
            if (hasCommunalShower)
            {
                if (facilityIsOpen)
                {
                    return volumes["Vcb"] / residenceTimes["Rcb_o"] - airflows["Qbs"] - airflows["Qbo"];
                }
                else
                {
                    return volumes["Vcb"] / residenceTimes["Rcb_c"] - airflows["Qbs"];
                }
            }
            else
            {
                if (facilityIsOpen)
                {
                    return volumes["Vcb"] / residenceTimes["Rcb_o"] - airflows["Qbo"];
                }
                else
                {
                    return volumes["Vcb"] / residenceTimes["Rcb_c"];
                }
            }
        }

        /**
         * (OS11)
         * Convective Airflow From the Main Building to the Bathroom (m^3/h)
         */
        public double CalculateAirflowMainBuildingToBathroom(Dictionary<string, double> airflows,
            Dictionary<string, double> volumes, Dictionary<string, double> residenceTimes,
            bool facilityIsOpen, bool hasCommunalShower)
        {
            // Mirrors the bathroom-to-main-building formula on the inflow side. It subtracts the
            // inflows from the shower (Qsb) and from the outdoors (Qob).
            if (hasCommunalShower)
            {
                if (facilityIsOpen)
                {
                    return volumes["Vcb"] / residenceTimes["Rcb_o"] - airflows["Qsb"] - airflows["Qob"];
                }
                else
                {
                    return volumes["Vcb"] / residenceTimes["Rcb_c"] - airflows["Qsb"];
                }
            }
            else
            {
                if (facilityIsOpen)
                {
                    return volumes["Vcb"] / residenceTimes["Rcb_o"] - airflows["Qob"];
                }
                else
                {
                    return volumes["Vcb"] / residenceTimes["Rcb_c"];
                }
            }
        }

        /**
         * (OS12)
         * Total airflow (from shower) to the Bathroom, main building, and outdoors e.g. the total airflow out of shower(s) (m^3/h)
         */
        public double CalculateTotalAirflowOutOfShower(Dictionary<string, double> airflows, bool facilityIsOpen)
        {
            if (facilityIsOpen)
            {
                // A negative Qsb is not counted as outflow here.
                // CalculateTotalAirflowBathroomToShower counts its magnitude as extra inflow
                // instead.
                if (airflows["Qsb"] >= 0)
                {
                    return airflows["Qsb"] + airflows["Qso"]; // air flow going to the bathroom and to the outdoors
                }
                else
                {
                    return airflows["Qso"];
                }
            }
            else
            {   // the shower is closed off from the outdoors in the closed facility
                // When closed, Qsb is returned as is, without the sign check applied in the open
                // state.
                return airflows["Qsb"];
            }
        }

        /**
         * (OS13)
         * Total airflow (to shower) from the Bathroom, main building, and outdoors e.g. the total airflow to the shower(s) (m^3/h)
         */
        public double CalculateTotalAirflowBathroomToShower(Dictionary<string, double> airflows, bool facilityIsOpen)
        {
            if (facilityIsOpen)
            {
                if (airflows["Qsb"] >= 0)
                {
                    return airflows["Qbs"]; // airflow from the bathroom to the shower
                }
                else
                {
                    // Reverse shower flow adds to the inflow. For example, Qbs 1000 and Qsb -800
                    // give 1800.
                    return airflows["Qbs"] + Math.Abs(airflows["Qsb"]);
                }
            }
            else
            {   // the shower is closed off from the outdoors in the closed facility
                return airflows["Qbs"];
            }
        }

        /**
         * (OS14)
         * Total airflow from the Shower to the Bathroom (m^3/h)
         */
        public double CalculateTotalAirflowShowerToBathroom(Dictionary<string, double> airflows)
        {
            // Clamps to zero, so the bathroom inflow from the shower is never negative.
            if (airflows["Qsb"] >= 0)
            {
                return airflows["Qsb"];
            }
            else
            {   // if there is no convective airflow from the shower to the bathroom (e.g. if Vcs/Rcs < Qso)
                return 0;
            }
        }

        /**
         * (OS15)
         * Total airflow (out of bathroom) e.g. the total airflow out of the bathroom (m^3/h)
         */
        public double CalculateTotalAirflowOutOfBathroom(Dictionary<string, double> airflows, 
            bool facilityIsOpen, bool hasCommunalShower)
        {
            if (hasCommunalShower)
            {
                if (facilityIsOpen)
                {
                    // A non-negative Qbm is real outflow to the main building. A negative Qbm is
                    // dropped here and counted as inflow by
                    // CalculateTotalAirflowMainBuildingToBathroom.
                    if (airflows["Qbm"] >= 0)
                    {
                        if (airflows["Qsb"] >= 0)
                        {
                            return airflows["Qbs"] + airflows["Qbm"] + airflows["Qbo"];
                        }
                        else
                        {
                            // A negative Qsb means air leaving the bathroom for the shower, so its
                            // magnitude is added to the outflow.
                            return airflows["Qbs"] + airflows["Qbm"] + airflows["Qbo"] + Math.Abs(airflows["Qsb"]);
                        }
                    }
                    else
                    {
                        if (airflows["Qsb"] >= 0)
                        {
                            return airflows["Qbs"] + airflows["Qbo"];
                        }
                        else
                        {
                            return airflows["Qbs"] + airflows["Qbo"] + Math.Abs(airflows["Qsb"]);
                        }
                    }
                }
                else
                {
                    // In the closed state, Qbs and Qbm are summed without sign checks.
                    return airflows["Qbs"] + airflows["Qbm"];
                }
            }
            else
            {   // no communal shower exists as a seperate compartment
                if (facilityIsOpen)
                {
                    if (airflows["Qbm"] >= 0)
                    {
                        return airflows["Qbm"] + airflows["Qbo"];
                    }
                    else
                    {
                        return airflows["Qbo"];
                    }
                }
                else
                {
                    return airflows["Qbm"];
                }
            }
        }

        /**
         * (OS16)
         * Total airflow (to bathroom) from the main building and outdoors e.g. the total airflow to the bathroom(s) (m^3/h)
         */
        public double CalculateTotalAirflowMainBuildingToBathroom(Dictionary<string, double> airflows, bool facilityIsOpen)
        {
            if (facilityIsOpen)
            {
                if (airflows["Qbm"] >= 0)
                {
                    return airflows["Qmb"];
                }
                else
                {
                    // A negative Qbm adds its magnitude as extra inflow from the main building.
                    // For example, Qmb 500 and Qbm -200 give 700.
                    return airflows["Qmb"] + Math.Abs(airflows["Qbm"]);
                }
            }
            else
            {
                return airflows["Qmb"];
            }
        }

        /**
         * (OS17)
         * Total airflow (to bathroom) from the outdoors e.g. the total airflow to the bathroom(s) (m^3/h)
         */
        public double CalculateTotalAirflowOutdoorsToBathroom(Dictionary<string, double> airflows, bool facilityIsOpen)
        {
            if (facilityIsOpen)
            {
                // Outdoor inflow counts only when open, which matches the zero Qob stored for the
                // closed state.
                return airflows["Qob"];
            }
            else
            {
                return 0;
            }
        }
    }
}
