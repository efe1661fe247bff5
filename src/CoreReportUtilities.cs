/*
 * Maps core records into report data containers and reads the patient and office settings that
 * reports need. The records are patients, device prescriptions, HL7 orders, device messages,
 * contacts, insurance policies and physicians. The longest path starts at
 * MapDeviceRxDataToDeviceRxInteraction. It builds a Prescription and translates its device and
 * circuit names. It then reads mode and mode attribute from the first settings dictionary and
 * loads the device definition using those raw values. Only after that are they translated, and the
 * definition's displayed groups are walked to produce DeviceSetting rows with units and bold
 * flags. Physician and insurance details come from facades and fill only what the report object
 * lacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using Encore.DataContainers;
using Zentevik.Obtedex.ActiveReports.DataContainers;
using Encore.BL;
using Encore.BL.Facades;
using Encore.DataContainers.AppConfig;
using Encore.DataContainers.Entity;
using Encore.DataContainers.Prescription;
using Encore.DataContainers.Inventory;
using Encore.DataContainers.Security;
using Encore.ReportsManagement.BC;
using Encore.ReportTemplateManagement.Contract.Interfaces;
using Encore.ReportTemplateManagement.Contract.Factories;
using Encore.Utilities;
using Encore.Utilities.DataContainers;
using Zentevik.Obtedex.ActiveReports.Common.Properties;
using Encore.BL.Device;
using Zentevik.Obtedex.ActiveReports.DataContainers.PatientMessages;
using Zentevik.Obtedex.TherapyDataContainers;
using Encore.BL.DeviceDefinition.Parser;
using Encore.BL.PrescriptionConversion;
using Encore.PatientDeviceMessage.Contract;
using Obtedex.HL7.HL7Encore.DataContainers;
using Encore.ReportsManagement.Contract.Factories;
using Encore.ReportsManagement.Contract.Interfaces;
using ContactMethodsData = Zentevik.Obtedex.ActiveReports.DataContainers.ContactMethodsData;
using DeliveryMedium = Zentevik.Obtedex.ActiveReports.DataContainers.DeliveryMedium;
using EncoreUoP = Encore.DataContainers.UnitOfPressure;
using EquipmentType = Encore.DataContainers.EquipmentType;
using InsurancePlan = Zentevik.Obtedex.ActiveReports.DataContainers.InsurancePlan;
using InteractionData = Zentevik.Obtedex.ActiveReports.DataContainers.InteractionData;
using MaritalStatusType = Encore.DataContainers.MaritalStatusType;
using Office = Zentevik.Obtedex.ActiveReports.DataContainers.Office;
using Patient = Zentevik.Obtedex.ActiveReports.DataContainers.Patient;
using Physician = Zentevik.Obtedex.ActiveReports.DataContainers.Physician;
using Prescription = Zentevik.Obtedex.ActiveReports.DataContainers.Prescription;
using ReportEquipmentType = Zentevik.Obtedex.ActiveReports.DataContainers.EquipmentType;
using TherapyMode = Zentevik.Obtedex.TherapyDataContainers.TherapyModes;
using UnitOfPressure = Zentevik.Obtedex.ActiveReports.DataContainers.UnitOfPressure;

namespace Encore.ReportsManagement
{
    /// <summary>
    /// The class has no fields. Every method works only from its arguments and from the facades or
    /// business components it creates on each call.
    /// </summary>
    public static class CoreReportUtilities
    {
        /// <summary>
        /// Creates a new RetrieveInteractionReportDataBC and fetches the name for each call.
        /// Mapping a list of N contacts therefore makes N name lookups. First name, last name and
        /// title are overwritten, even when the lookup returns empty values.
        /// </summary>
        public static void FillCreatedByName(InteractionData interaction, int createdByPersonId)
        {
            PersonNameDC namedata = new RetrieveInteractionReportDataBC().GetPersonName(createdByPersonId);

            interaction.CreatedByFirstName = namedata.FirstName;
            interaction.CreatedByLastName = namedata.LastName;
            interaction.CreatedByTitle = namedata.Title;
        }

        /// <summary>
        /// Copies the raw "Mode" value into PrimaryMode and the "ModeAttribute" value into
        /// PrimaryComfort. A key that is missing, or whose CurrentValue is null, leaves that
        /// property as it was. This keeps the untranslated values that GetDeviceDefinition needs.
        /// </summary>
        public static void SetModeAndComfortSetting(Prescription prescription, IDictionary<string, DeviceRxSetting> deviceRxSettings)
        {
            DeviceRxSetting deviceRxSetting;

            if (deviceRxSettings.TryGetValue("Mode", out deviceRxSetting) && deviceRxSetting.CurrentValue != null)
            {
                prescription.PrimaryMode = deviceRxSetting.CurrentValue.ToString();
            }
            if (deviceRxSettings.TryGetValue("ModeAttribute", out deviceRxSetting) && deviceRxSetting.CurrentValue != null)
            {
                prescription.PrimaryComfort = deviceRxSetting.CurrentValue.ToString();
            }
        }

        /// <summary>
        /// Replaces PrimaryMode and PrimaryComfort with their display text when the translation
        /// table has the raw value as a key. Missing keys, a null property or a null table leave
        /// the values unchanged. Callers must run this only after the device definition is looked
        /// up, because the lookup needs the raw values.
        /// </summary>
        public static void SetModeAndComfortSettingTranslations(Prescription prescription, Dictionary<string, string> translations)
        {
            if (translations != null)
            {
                string translatedValue;

                if (prescription.PrimaryMode != null && translations.TryGetValue(prescription.PrimaryMode, out translatedValue))
                {
                    prescription.PrimaryMode = translatedValue;
                }

                if (prescription.PrimaryComfort != null && translations.TryGetValue(prescription.PrimaryComfort, out translatedValue))
                {
                    prescription.PrimaryComfort = translatedValue;
                }
            }
        }

        /// <summary>
        /// Trims device, circuit type, mode and mode attribute before the lookup. A null mode or
        /// attribute makes Trim throw, so the prescription must carry both settings. The definition
        /// is wrapped in a DeviceDefinitionBO and its presentation rules run. The definition is
        /// then read back from the BO, so any changes the rules make to it are what callers
        /// receive.
        /// </summary>
        public static DeviceUIPrescriptionDefinition GetDeviceDefinition(DeviceRxData prescription,
                                                                         string mode,
                                                                         string modeAttribute)
        {
            var def = DeviceDefinitionUtilities.GetDeviceDefinition(typeof(DeviceDefinitionBO),
                                                                    prescription.Device.Trim(),
                                                                    prescription.CircuitType.Trim(),
                                                                    mode.Trim(),
                                                                    modeAttribute.Trim());

            DeviceDefinitionBO devDefBO = new DeviceDefinitionBO(prescription, def, 0, true);
            devDefBO.RunPresentationRules(false);

            return devDefBO.DeviceDefinition;
        }

        /// <summary>
        /// Rebuilds DeviceSettings and HumidificationSettings from scratch. Each enabled and
        /// visible setting in a group marked ReportDisplayed becomes one row, in the order of its
        /// group and its position there. A hidden group adds no rows and is used only to decide
        /// DisplayModelNumber.
        /// </summary>
        public static void SetPrescriptionParameters(Prescription prescription, IDictionary<string
            , DeviceRxSetting> deviceRxSettings, string unitOfPressure, DeviceUIPrescriptionDefinition rxDefinition
            , Dictionary<string, string> translations)
        {
            // Set by the HumidificationMode row. That row may come after the humidifier rows, so
            // bolding is done only after the whole walk.
            bool hasHeatedTube = false;
            prescription.DeviceSettings = new List<DeviceSetting>();
            prescription.HumidificationSettings = new Dictionary<string, DeviceSetting>();

            if (rxDefinition.DisplaySettingsGroups != null)
            {
                // Groups whose DisplaySettings list is null are dropped here. This lets the Any
                // call in the hidden-group branch run without a null check.
                IEnumerable<DeviceDisplaySettingGroup> displaySettingsGroups = rxDefinition.DisplaySettingsGroups.Values.Where(g => g.DisplaySettings != null);

                foreach (DeviceDisplaySettingGroup displaySettingsGroup in displaySettingsGroups)
                {
                    if (displaySettingsGroup.ReportDisplayed)
                    {

                        foreach (DeviceDisplaySetting displaySetting in displaySettingsGroup.DisplaySettings)
                        {
                            if (displaySetting.Enabled && displaySetting.Visible)
                            {
                                // A setting id with no translation, or with no translations
                                // at all, is shown under its raw id.
                                string name;
                                if (translations == null || !translations.TryGetValue(displaySetting.Id, out name))
                                {
                                    name = displaySetting.Id;
                                }

                                // ModelNumber shows the prescribed device's model number rather
                                // than a value looked up in the settings. Every other id goes
                                // through GetSettingDisplayValue, which prefers the prescription's
                                // value over the definition's default.
                                string value = String.Equals("ModelNumber", displaySetting.Id, StringComparison.OrdinalIgnoreCase) ? prescription.PrescribedDevice.DeviceModel : GetSettingDisplayValue(deviceRxSettings, displaySetting, translations);
                                var setting = new DeviceSetting { Name = name, Value = value };

                                SetUnitsAndBoldness(setting, displaySetting.Id, value, unitOfPressure);

                                switch (displaySetting.Id)
                                {
                                    case "HumidificationMode":
                                        // Compares the possibly translated display value with the
                                        // heated-tube resource string. Only an exact,
                                        // case-sensitive match turns heated-tube bolding on.
                                        hasHeatedTube = setting.Value == Resources.HumidificationMode_HT;
                                        break;
                                    case "HumidifierSetting":
                                    case "TubeTemp":
                                    case "Humidifier":
                                    case "HumidityLevel":
                                        // Dictionary.Add throws on a repeated key. Each of these
                                        // four ids may therefore appear at most once across all
                                        // displayed groups.
                                        prescription.HumidificationSettings.Add(displaySetting.Id, setting);
                                        break;
                                }
                                // Every row, humidification ones included, also goes into the flat
                                // DeviceSettings list. The humidification dictionary holds the
                                // same DeviceSetting objects, so bolding them later changes these
                                // rows too.
                                prescription.DeviceSettings.Add(setting);
                            }
                        }
                    }
                    else
                    {
                        // Each hidden group overwrites the flag. The final value comes from the
                        // last hidden group enumerated: true only if that group lists ModelNumber.
                        prescription.DisplayModelNumber = displaySettingsGroup.DisplaySettings.Any(s => s.Id == "ModelNumber");
                    }
                }
            }
            // Runs after the loop, so hasHeatedTube already reflects the HumidificationMode row
            // wherever it appeared.
            FormatHumidificationSettings(prescription.HumidificationSettings, hasHeatedTube);
        }

        /// <summary>
        /// With a heated tube, TubeTemp and HumidityLevel are bold. Without one, HumidifierSetting
        /// is bold. The Humidifier row is set outright to the heated-tube flag, so it loses any
        /// bold given earlier when there is no tube. Ids absent from the dictionary are skipped.
        /// </summary>
        private static void FormatHumidificationSettings(Dictionary<string, DeviceSetting> humidificationSettings, bool hasHeatedTube)
        {
            DeviceSetting deviceSetting;

            if (hasHeatedTube)
            {
                if (humidificationSettings.TryGetValue("TubeTemp", out deviceSetting))
                {
                    deviceSetting.IsBold = true;
                }
                if (humidificationSettings.TryGetValue("HumidityLevel", out deviceSetting))
                {
                    deviceSetting.IsBold = true;
                }
            }
            else if (humidificationSettings.TryGetValue("HumidifierSetting", out deviceSetting))
            {
                deviceSetting.IsBold = true;
            }

            if (humidificationSettings.TryGetValue("Humidifier", out deviceSetting))
            {
                deviceSetting.IsBold = hasHeatedTube;
            }
        }

        /// <summary>
        /// Builds a reverse map from each allowed value, as text, to the first key that carries it.
        /// The definition's Values must be a List of KeyValuePair&lt;string, object&gt;, or the
        /// cast throws. For example, Values [("On",1),("Enabled",1),("Off",0)] gives
        /// {"1":"On","0":"Off"}. A value of 1 then becomes translations["On"] when that key exists.
        /// </summary>
        public static string GetSettingDisplayValue(IDictionary<string, DeviceRxSetting> rxSettings, DeviceDisplaySetting displaySetting, Dictionary<string, string> translations)
        {
            Dictionary<string, string> valueKeysByValue = ((List<KeyValuePair<string, object>>)displaySetting.Values)
                .Where(kvp => kvp.Value != null)
                .GroupBy(kvp => kvp.Value)
                .ToDictionary(g => g.Key.ToString(), g => g.First().Key);

            DeviceRxSetting rxSetting;

            // A matching prescription setting takes precedence. Only when the prescription lacks
            // the id does the definition's own current value get shown.
            if (rxSettings.TryGetValue(displaySetting.Id, out rxSetting))
            {
                return GetSettingDisplayValue(rxSetting, valueKeysByValue, translations);
            }

            return GetSettingDisplayValue(displaySetting, valueKeysByValue, translations);
        }

        /// <summary>
        /// A prescription setting with a null value shows as an empty string. Otherwise its text is
        /// translated through its value key. If there is no key or no translation, the raw text is
        /// returned, so "12" stays "12" when 12 is not in the definition's Values.
        /// </summary>
        private static string GetSettingDisplayValue(DeviceRxSetting setting, Dictionary<string, string> valueKeysByValue, Dictionary<string, string> translations)
        {
            if (setting.CurrentValue == null)
            {
                return string.Empty;
            }

            string value = setting.CurrentValue.ToString();
            string valueKey;

            if (valueKeysByValue.TryGetValue(value, out valueKey))
            {
                string translatedValue;

                if (translations != null && translations.TryGetValue(valueKey, out translatedValue))
                {
                    return translatedValue;
                }
            }

            return value;
        }

        /// <summary>
        /// Same lookup as the prescription overload, but a null value produces a visible "Id: Not
        /// found in prescription." message instead of an empty cell.
        /// </summary>
        private static string GetSettingDisplayValue(DeviceDisplaySetting setting, Dictionary<string, string> valueKeysByValue, Dictionary<string, string> translations)
        {
            if (setting.CurrentValue == null)
            {
                return string.Format("{0}: Not found in prescription.", setting.Id);
            }

            string value = setting.CurrentValue.ToString();
            string valueKey;

            if (valueKeysByValue.TryGetValue(value, out valueKey))
            {
                string translatedValue;

                if (translations != null && translations.TryGetValue(valueKey, out translatedValue))
                {
                    return translatedValue;
                }
            }

            return value;
        }

        /// <summary>
        /// Ids not listed below leave the row's unit and bold flag as they were. The value is
        /// tested by its IsNumeric extension only for the two ramp ids, so a non-numeric ramp value
        /// such as an "Auto" label gets no unit.
        /// </summary>
        public static void SetUnitsAndBoldness(DeviceSetting ppv, string displaySettingId, object value, string unitOfPressure)
        {
            switch (displaySettingId)
            {
                // Gets the pressure unit when numeric but, unlike the pressures below, is never
                // made bold.
                case "RampStartPressure":
                    if (value.IsNumeric())
                    {
                        ppv.UnitOfMeasurement = unitOfPressure;
                    }
                    break;

                //pressures are bold and have the unit of measurement associated with them.
                case "CPAP":
                case "IPAP":
                case "EPAP":
                case "MinPressure":
                case "MaxPressure":
                case "MaxPressure2":
                case "MaxIPAP":
                case "MinIPAP":
                case "MinEPAP":
                case "MaxEPAP":
                case "MinPressureSupport":
                case "MaxPressureSupport":
                case "CPAPCheckPressure":
                case "AutoCheckPressure":
                case "AutoTrialMin":
                case "AutoTrialMax":
                    ppv.UnitOfMeasurement = unitOfPressure;
                    ppv.IsBold = true;
                    break;

                case "RampTime":
                    if (value.IsNumeric())
                    {
                        // The ramp time unit comes from the Resources text rather than from the
                        // pressure unit argument.
                        ppv.UnitOfMeasurement = Resources.RampTimeParamValue;
                    }
                    break;

                //Boldness
                case "AVAPSRate":
                case "BasicFlexSetting":
                case "PFlexSetting":
                case "Use90PercentPressure":
                case "FlexSetting":
                case "RiseTimeSettingD":
                case "RiseTimeSetting":
                case "BiFlexSetting":
                case "BreathRate":
                case "CFlex":
                case "InspiratoryTime":
                case "Pressure":
                case "PressureSupport":
                case "RiseTime":
                case "TidalVolume":
                case "TriggerType":
                case "TimedInspiration":
                case "CFlexSetting":
                case "AFlexSetting":
                case "CFlexPlusSetting":
                    ppv.IsBold = true;
                    break;

                case "HumidificationMode":
                    ppv.IsBold = true;
                    break;
            }
        }

        /// <summary>
        /// Returns null when there is no policy, when the policy's plan has provider id 0, or when
        /// the provider cannot be found. The plan, contact and address data come from the
        /// configured provider record. Group id, holder name, policy id and relationship come from
        /// the patient's own policy.
        /// </summary>
        public static InsurancePlan GetReportingInsurancePlanFromEncorePolicy(Encore.DataContainers.Insurance.InsurancePolicy encorePolicy)
        {
            if (encorePolicy == null || encorePolicy.InsurancePlan.ProviderId == 0)
            {
                return null;
            }

            AppConfigFacade appConfigFacade = AppConfigFacade.Factory();
            Encore.DataContainers.Insurance.InsurancePlan providerPlan = appConfigFacade.GetInsuranceProvider(encorePolicy.InsurancePlan.ProviderId);

            if (providerPlan == null)
            {
                return null;
            }

            var reportingInsurancePlan = new InsurancePlan(providerPlan.ProviderName, "")
            {
                PlanName = providerPlan.Name,
                Address = MapAddressEncoreToReporting(providerPlan.Address),
                ContactMethods = MapContactMethodsDataEncoreToReporting(providerPlan.ContactMethods),
                ContactName = providerPlan.ContactName,
                GroupId = encorePolicy.GroupId,
                HolderName = encorePolicy.HolderName,
                PolicyId = encorePolicy.PolicyId,
                RelationshipToHolder = encorePolicy.RelationshipToHolder,
            };

            return reportingInsurancePlan;
        }

        /// <summary>
        /// Null counts as empty. Otherwise the address is empty only when all eight text fields are
        /// null, empty or whitespace.
        /// </summary>
        public static bool IsAddressEmpty(AddressDC address)
        {
            if (address == null)
            {
                return true;
            }

            bool isAddressEmpty = IsNullOrWhiteSpace(address.Street1)
                && IsNullOrWhiteSpace(address.Street2)
                && IsNullOrWhiteSpace(address.Street3)
                && IsNullOrWhiteSpace(address.City)
                && IsNullOrWhiteSpace(address.State)
                && IsNullOrWhiteSpace(address.PostalCode)
                && IsNullOrWhiteSpace(address.Country)
                && IsNullOrWhiteSpace(address.CountryName);

            return isAddressEmpty;
        }

        /// <summary>
        /// Null counts as empty. Otherwise the contact methods are empty only when all six listed
        /// types hold blank values.
        /// </summary>
        public static bool IsContactMethodsEmpty(ContactMethodsData contactMethods)
        {
            if (contactMethods == null)
            {
                return true;
            }

            bool isContactMethodsEmpty = IsNullOrWhiteSpace(contactMethods.GetValue(ContactMethodType.Email))
                && IsNullOrWhiteSpace(contactMethods.GetValue(ContactMethodType.Fax))
                && IsNullOrWhiteSpace(contactMethods.GetValue(ContactMethodType.House))
                && IsNullOrWhiteSpace(contactMethods.GetValue(ContactMethodType.Mobile))
                && IsNullOrWhiteSpace(contactMethods.GetValue(ContactMethodType.Work))
                && IsNullOrWhiteSpace(contactMethods.GetValue(ContactMethodType.AlternatePhone));

            return isContactMethodsEmpty;
        }

        /// <summary>
        /// Reads the patient-level setting as an int and casts it to the core unit enum. It then
        /// maps it to the report enum, falling back to cmH2O for unknown values, and returns the
        /// enum's string form.
        /// </summary>
        public static string GetPatientUnitOfPressure(int patientId)
        {
            AppConfigFacade appConfigFacade = AppConfigFacade.Factory();

            EntitySettings settings = appConfigFacade.GetEntitySettings(EntitySettingDefinitions.OneAsMany(EntitySettingDefinitions.UnitOfPressure), EntityHierarchyLevel.Patient, patientId);
            EncoreUoP uop = (EncoreUoP)settings.GetSettingByDefinition(EntitySettingDefinitions.UnitOfPressure).GetValue<int>();
            UnitOfPressure unitOfPressure = GetUnitOfPressure(uop);

            return Utility.ConvertEnumToString(unitOfPressure);
        }

        /// <summary>
        /// Returns the patient-level minimum hours per day setting as stored, with no range check.
        /// </summary>
        public static int GetMinHoursPerDay(int patientId)
        {
            AppConfigFacade appConfigFacade = AppConfigFacade.Factory();

            EntitySettings settings = appConfigFacade.GetEntitySettings(EntitySettingDefinitions.OneAsMany(EntitySettingDefinitions.MinHoursPerDay), EntityHierarchyLevel.Patient, patientId);
            return settings.GetSettingByDefinition(EntitySettingDefinitions.MinHoursPerDay).GetValue<int>();
        }

        /// <summary>
        /// Depends on the current thread's principal. Its Identity must be an EncoreIdentity, or
        /// the cast throws InvalidCastException. The setting is read at office level for that
        /// identity's office, not for the patient.
        /// </summary>
        public static bool GetUseNHSNumber()
        {
            var currentIdentity = (EncoreIdentity)System.Threading.Thread.CurrentPrincipal.Identity;
            var appConfig = AppConfigFacade.Factory();
            var settings = appConfig.GetEntitySettings(EntitySettingDefinitions.OneAsMany(EntitySettingDefinitions.UseNHSNumber), EntityHierarchyLevel.Office, currentIdentity.OfficeId);
            return settings.GetSettingByDefinition(EntitySettingDefinitions.UseNHSNumber).GetValue<bool>();
        }

        /// <summary>
        /// Returns the patient-level start-of-day hour as stored. It is not checked against the 0
        /// to 23 range.
        /// </summary>
        public static int GetPatientStartOfDayHour(int patientId)
        {
            AppConfigFacade appConfigFacade = AppConfigFacade.Factory();

            EntitySettings settings = appConfigFacade.GetEntitySettings(EntitySettingDefinitions.OneAsMany(EntitySettingDefinitions.PatientStartOfDayHour), EntityHierarchyLevel.Patient, patientId);
            return settings.GetSettingByDefinition(EntitySettingDefinitions.PatientStartOfDayHour).GetValue<int>();
        }

        /// <summary>
        /// Only Humidifier, Mask, HeatedTubing, EquipmentOrderType and Manual produce an
        /// interaction, built for that same type. Any other value returns null, so callers must
        /// handle null.
        /// </summary>
        public static EquipmentInteraction GetEquipmentInteractionByEquipmentType(ReportEquipmentType equipmentType)
        {
            switch (equipmentType)
            {
                case ReportEquipmentType.Humidifier:
                    return new EquipmentInteraction(ReportEquipmentType.Humidifier);

                case ReportEquipmentType.Mask:
                    return new EquipmentInteraction(ReportEquipmentType.Mask);

                case ReportEquipmentType.HeatedTubing:
                    return new EquipmentInteraction(ReportEquipmentType.HeatedTubing);

                case ReportEquipmentType.EquipmentOrderType:
                    return new EquipmentInteraction(ReportEquipmentType.EquipmentOrderType);

                case ReportEquipmentType.Manual:
                    return new EquipmentInteraction(ReportEquipmentType.Manual);

                default:
                    return null;
            }
        }

        /// <summary>
        /// Shifts the interaction time in place using the patient's time zone offset. Calling it
        /// twice on the same object applies the offset twice.
        /// </summary>
        public static void ApplyPatientTimeZoneOffsetToInteractionTime(int patientId, InteractionData messageData)
        {
            PatientFacade patientFacade = PatientFacade.Factory();
            EncoreTimeZone timeZone = patientFacade.GetPatientTimeZone(patientId);

            messageData.InteractionTime = Utility.ToLocalTime(messageData.InteractionTime, timeZone.TimeZoneOffset);
        }

        /// <summary>
        /// Fills only the fields listed below and keeps the rest of the passed patient. A null
        /// patient is replaced by a new one. Insurance is always replaced and may become null when
        /// a policy or provider is missing.
        /// </summary>
        public static Patient GetOtherDemographicsFields(int patientId, Patient patient)
        {
            PatientFacade patientFacade = PatientFacade.Factory();
            Encore.DataContainers.People.Patient encorePatient = patientFacade.GetPatientDetail(patientId, null);

            if (patient == null)
            {
                patient = new Patient();
            }

            patient.PrimaryInsurance = GetReportingInsurancePlanFromEncorePolicy(encorePatient.FirstPolicy);
            patient.SecondaryInsurance = GetReportingInsurancePlanFromEncorePolicy(encorePatient.SecondPolicy);

            if (patient.PrimaryCarePhysician != null)
            {
                // Clearing the contact methods makes IsContactMethodsEmpty return true, so
                // GetPhysicianDetails reloads them from the stored physician. The sleep doctor is
                // not cleared, so any contact methods it already has are kept.
                patient.PrimaryCarePhysician.ContactMethods = null;
            }

            patient.PrimaryCarePhysician = GetPhysicianDetails(patient.PrimaryCarePhysician, encorePatient.Pcp);
            patient.SleepDoctor = GetPhysicianDetails(patient.SleepDoctor, encorePatient.SleepDoc);

            patient.ClinicianFirstName = encorePatient.PrimaryClinician.AssociatedPerson.FirstName;
            patient.ClinicianLastName = encorePatient.PrimaryClinician.AssociatedPerson.LastName;
            patient.ClinicianTitle = encorePatient.PrimaryClinician.AssociatedPerson.Title;

            patient.BestContactTime = encorePatient.BestTimeToContact;
            patient.SleepLab = encorePatient.SleepLab.Name;
            patient.MaritalStatus = Utility.ConvertEnumToString(encorePatient.MaritalStatus);
            patient.ContactPreference = Utility.ConvertEnumToString(encorePatient.PreferredContactMethod);
            patient.Gender = Utility.ConvertEnumToString(encorePatient.Gender);

            return patient;
        }

        /// <summary>
        /// Never returns null. With no core physician, the report physician is returned as passed,
        /// or blank if it was null. Otherwise names come from the passed physician's person, and
        /// group practice, affiliation, speciality and id come from a fresh lookup by person id.
        /// Address and contact methods are filled only when the report physician has none.
        /// </summary>
        public static Physician GetPhysicianDetails(Physician reportingPhysician, Encore.DataContainers.People.Physician encorePhysician)
        {
            if (reportingPhysician == null)
            {
                reportingPhysician = new Physician();
            }

            if (encorePhysician != null)
            {
                reportingPhysician.FirstName = encorePhysician.AssociatedPerson.FirstName;
                reportingPhysician.LastName = encorePhysician.AssociatedPerson.LastName;
                reportingPhysician.Title = encorePhysician.AssociatedPerson.Title;

                AppConfigFacade facade = AppConfigFacade.Factory();
                Encore.DataContainers.People.Physician physician = facade.GetPhysician(encorePhysician.AssociatedPerson.Id);

                reportingPhysician.GroupPractice = physician.GroupPractice.Name;
                reportingPhysician.HospitalAffiliation = physician.HospitalAffiliation;
                reportingPhysician.PhysicianSpecialityDesc = physician.PhysicianSpecialityDesc;
                reportingPhysician.UniquePhysicianId = physician.UniquePhysicianId;

                if (IsAddressEmpty(reportingPhysician.Address))
                {
                    reportingPhysician.Address = MapAddressEncoreToReporting(physician.AssociatedPerson.Address);
                }

                if (IsContactMethodsEmpty(reportingPhysician.ContactMethods))
                {
                    reportingPhysician.ContactMethods = MapContactMethodsDataEncoreToReporting(physician.AssociatedPerson.ContactMethods);
                }
            }

            return reportingPhysician;
        }

        /// <summary>
        /// Matches by enum name, so a report value maps to the core value with the same name. A
        /// name with no core counterpart becomes Manual.
        /// </summary>
        public static EquipmentType MapEquipmentTypeFromReportingToCore(ReportEquipmentType reportType)
        {
            EquipmentType mappedEquipmentType;
            if (!EnumHelper.TryParse(reportType.ToString(), out mappedEquipmentType))
            {
                return EquipmentType.Manual;
            }
            return mappedEquipmentType;
        }

        /// <summary>
        /// Produces one report item per contact, in input order. Each item triggers its own
        /// creator-name lookup through FillCreatedByName.
        /// </summary>
        public static List<PatientContactInteraction> MapContactDataToPatientContactInteraction(IList<ContactData> encoreContacts)
        {
            var patientContacts = new List<PatientContactInteraction>();

            foreach (var contact in encoreContacts)
            {
                var patientContact = new PatientContactInteraction()
                {
                    Notes = contact.Notes,
                    ReasonDescription = contact.ReasonDescription,
                    TypeDescription = contact.TypeDescription,
                    InteractionTime = contact.InteractionTime,
                };

                FillCreatedByName(patientContact, contact.CreatedByPersonID);
                patientContacts.Add(patientContact);
            }

            return patientContacts;
        }

        /// <summary>
        /// The address, the three physicians and the office are created before the null check. A
        /// null input therefore still yields a patient whose nested objects exist, with their
        /// fields left unset. Street3 is set to null for the patient, sleep doctor and office
        /// addresses.
        /// </summary>
        public static Patient MapPatientDemographicsToPatient(PatientDemographics patientDemographics)
        {
            var patient = new Patient();
            patient.PatientAddress = new AddressDC();
            patient.SleepDoctor = new Physician();
            patient.PrimaryCarePhysician = new Physician();
            patient.ReferringPhysician = new Physician();
            patient.Office = new Office();

            if (patientDemographics != null)
            {
                patient.LsValue = patientDemographics.LsValue;
                patient.PatientAddress.Street1 = patientDemographics.Address;
                patient.PatientAddress.Street2 = patientDemographics.Address2;
                patient.PatientAddress.Street3 = null;
                patient.PatientAddress.City = patientDemographics.City;
                patient.PatientAddress.State = patientDemographics.State;
                patient.PatientAddress.PostalCode = patientDemographics.PostalCode;
                patient.PatientAddress.Country = patientDemographics.Country;
                patient.AlternatePhone = patientDemographics.AlternatePhone;
                patient.BirthDate = patientDemographics.BirthDate;

                patient.Gender = Utility.ConvertEnumToString(patientDemographics.Gender);
                patient.MaritalStatus = Utility.ConvertEnumToString(patientDemographics.MaritalStatus);
                patient.ContactPreference = Utility.ConvertEnumToString(patientDemographics.PreferredContactMethod);
                patient.ClinicianFirstName = patientDemographics.ClinicianFirstName;
                patient.ClinicianLastName = patientDemographics.ClinicianLastName;
                patient.ClinicianTitle = patientDemographics.ClinicianTitle;
                patient.CurrentMaskDescription = patientDemographics.CurrentMaskDescription;
                patient.FacilityPatientID = patientDemographics.FacilityPatientID;
                patient.FirstName = patientDemographics.FirstName;
                patient.HomePhone = patientDemographics.HomePhone;
                patient.LastName = patientDemographics.LastName;
                patient.MiddleName = patientDemographics.MiddleName;
                patient.PatientPhoto = patientDemographics.PatientPhoto;
                patient.PatientTimeZoneOffset = patientDemographics.TimeZoneOffset;
                patient.PrimaryCarePhysician.FirstName = patientDemographics.PcpFirstName;
                patient.PrimaryCarePhysician.LastName = patientDemographics.PcpLastName;
                // The primary care physician's phone is stored under the House contact type.
                patient.PrimaryCarePhysician.ContactMethods.SetValue(ContactMethodType.House, patientDemographics.PcpPhone);
                patient.PrimaryCarePhysician.Title = patientDemographics.PcpTitle;

                patient.SetupDate = patientDemographics.SetupDate;
                patient.SleepDoctor.Address.Street1 = patientDemographics.SleepDoctorAddress1;
                patient.SleepDoctor.Address.Street2 = patientDemographics.SleepDoctorAddress2;
                patient.SleepDoctor.Address.Street3 = null;
                patient.SleepDoctor.Address.City = patientDemographics.SleepDoctorCity;
                patient.SleepDoctor.Address.State = patientDemographics.SleepDoctorState;
                patient.SleepDoctor.Address.PostalCode = patientDemographics.SleepDoctorPostal;
                patient.SleepDoctor.Address.Country = patientDemographics.SleepDoctorCountry;
                patient.SleepDoctor.ContactMethods.SetValue(ContactMethodType.Email, patientDemographics.SleepDoctorEmail);
                patient.SleepDoctor.ContactMethods.SetValue(ContactMethodType.Fax, patientDemographics.SleepDoctorFax);
                patient.SleepDoctor.ContactMethods.SetValue(ContactMethodType.House, patientDemographics.SleepDoctorPhone);
                patient.SleepDoctor.FirstName = patientDemographics.SleepDoctorFirstName;
                patient.SleepDoctor.GroupPractice = patientDemographics.SleepDoctorGroupPractice;
                patient.SleepDoctor.LastName = patientDemographics.SleepDoctorLastName;
                patient.SleepDoctor.Title = patientDemographics.SleepDoctorTitle;
                patient.StartOfDayHour = patientDemographics.StartOfDayHour;
                // The office address is replaced with a new object before filling. The office
                // country is copied from the same Country field used for the patient address.
                patient.Office.OfficeAddress = new AddressDC();
                patient.Office.OfficeAddress.Street1 = patientDemographics.FacilityAddress;
                patient.Office.OfficeAddress.Street2 = patientDemographics.FacilityAddress2;
                patient.Office.OfficeAddress.Street3 = null;
                patient.Office.OfficeAddress.City = patientDemographics.FacilityCity;
                patient.Office.OfficeAddress.State = patientDemographics.FacilityState;
                patient.Office.OfficeAddress.PostalCode = patientDemographics.FacilityPostalCode;
                patient.Office.OfficeAddress.Country = patientDemographics.Country;
                patient.Office.FacilityLogo = patientDemographics.FacilityLogo;
                patient.Office.FacilityName = patientDemographics.FacilityName;
            }

            return patient;
        }

        /// <summary>
        /// The order of steps matters. The device definition is looked up with the raw mode and
        /// mode attribute, and only then are they replaced by translated text. The device name and
        /// circuit type are translated first, but the lookup reads them from encoreRx, so it still
        /// sees the raw values.
        /// </summary>
        public static DeviceRxInteraction MapDeviceRxDataToDeviceRxInteraction(DeviceRxData encoreRx, string unitOfPressure, Dictionary<string, string> translations)
        {
            Prescription prescription = MapDeviceRxDataToPrescription(encoreRx);

            DeviceRxInteraction interaction = new DeviceRxInteraction
            {
                InteractionTime = encoreRx.InteractionTime,
                Prescription = prescription,
            };

            if (translations != null)
            {
                string translatedValue;

                if (translations.TryGetValue(prescription.PrescribedDevice.DeviceName, out translatedValue))
                {
                    prescription.PrescribedDevice.DeviceName = translatedValue;
                }

                if (translations.TryGetValue(prescription.CircuitType, out translatedValue))
                {
                    prescription.CircuitType = translatedValue;
                }

            }

            FillCreatedByName(interaction, encoreRx.CreatedByPersonID);

            // A creator whose name is "Rx DownloadUser", compared case-insensitively, is shown
            // under the PrescriptionCentralDataLoader type's string. The first name and title are
            // blanked.
            if (String.Equals("Rx", interaction.CreatedByFirstName, StringComparison.OrdinalIgnoreCase)
                && String.Equals("DownloadUser", interaction.CreatedByLastName, StringComparison.OrdinalIgnoreCase))
            {
                interaction.CreatedByLastName = PrescriptionTypes.PrescriptionCentralDataLoader.ConvertEnumToString();
                interaction.CreatedByFirstName = string.Empty;
                interaction.CreatedByTitle = string.Empty;
            }

            // Only the first settings dictionary is used. With no dictionaries, the prescription
            // keeps its device, type and state but gets no mode, comfort or setting rows.
            if (encoreRx.DeviceRxSettings != null && encoreRx.DeviceRxSettings.Count > 0)
            {
                IDictionary<string, DeviceRxSetting> deviceRxSettings = encoreRx.DeviceRxSettings[0];

                SetModeAndComfortSetting(prescription, deviceRxSettings);
                var definition = GetDeviceDefinition(encoreRx, prescription.PrimaryMode, prescription.PrimaryComfort);
                SetModeAndComfortSettingTranslations(prescription, translations);
                SetPrescriptionParameters(prescription, deviceRxSettings, unitOfPressure, definition, translations);
            }

            return interaction;
        }

        /// <summary>
        /// The prescriber's name is resolved through the factory-provided
        /// IRetrieveInteractionReportData and formatted as a full name. The device string fills
        /// both DefinitionName and DeviceName. A later translation replaces only DeviceName, so
        /// DefinitionName keeps the raw device id.
        /// </summary>
        public static Prescription MapDeviceRxDataToPrescription(DeviceRxData encoreRx)
        {
            PersonNameDC namedata = ReportsManagementFactory.GetObject<IRetrieveInteractionReportData>().GetPersonName(encoreRx.PrescribedByPersonID);

            var definition = new DeviceInfo()
            {
                DefinitionName = encoreRx.Device,
                DeviceFirmwareVersion = null,
                DeviceMode = null,
                DeviceName = encoreRx.Device,
                DeviceModel = encoreRx.ModelNumber,
                DeviceSerialNumber = null
            };


            var prescription = new Prescription
            {
                CircuitType = encoreRx.CircuitType,
                PrescribedDevice = definition,
                PrescriptionCreatedBy = Utility.FormatFullName(namedata),
                PrescriptionType = encoreRx.PrescriptionType.ConvertEnumToString(),
                RxState = encoreRx.RxState.ConvertEnumToString(),
            };
            return prescription;
        }

        /// <summary>
        /// Nested objects are created before the null check, and the NHS number flag is read first.
        /// That read needs the thread's EncoreIdentity even when detail is null. Only provider and
        /// plan names are filled for both insurance plans.
        /// </summary>
        public static Patient MapFulldemographicsDetailsToPatient(FullDemographicsDetails detail)
        {
            var patient = new Patient();
            patient.PatientAddress = new AddressDC();
            patient.UseNHSNumber = GetUseNHSNumber();


            patient.Office = new Office();
            patient.PrimaryCarePhysician = new Physician();
            patient.SleepDoctor = new Physician();
            patient.PrimaryInsurance = new InsurancePlan();
            patient.ReferringPhysician = new Physician();
            patient.SecondaryInsurance = new InsurancePlan();

            if (detail != null)
            {
                patient.FirstName = detail.FirstName;
                patient.LastName = detail.LastName;
                patient.MiddleName = detail.MiddleName;
                patient.FacilityPatientID = detail.PatientID;
                patient.BirthDate = detail.DateOfBirth;
                patient.SetupDate = detail.SetupDate;
                patient.PatientAddress.Street1 = detail.Address1;
                patient.PatientAddress.Street2 = detail.Address2;
                patient.PatientAddress.City = detail.City;
                patient.PatientAddress.State = detail.State;
                patient.PatientAddress.PostalCode = detail.PostalCode;
                patient.PatientAddress.Country = detail.Country;
                patient.HomePhone = detail.HomePhone;
                patient.WorkPhone = detail.WorkPhone;
                patient.AlternatePhone = detail.AlternatePhone;
                patient.Fax = detail.Fax;
                patient.Email = detail.Email;
                patient.BestContactTime = detail.BestContactTime;
                patient.PatientReference = detail.PatientReference;
                patient.PrimaryInsurance.ProviderName = detail.PrimaryInsuranceProvider;
                patient.PrimaryInsurance.PlanName = detail.PrimaryInsurancePlan;
                patient.SecondaryInsurance.ProviderName = detail.SecondaryInsuranceProvider;
                patient.SecondaryInsurance.PlanName = detail.SecondaryInsurancePlan;
                patient.Office.FacilityName = detail.DMEOffice;
                patient.ClinicianFirstName = detail.DMEClinicianFirstName;
                patient.ClinicianLastName = detail.DMEClinicianLastName;
                patient.ClinicianTitle = detail.DMEClinicianTitle;
                patient.PrimaryCarePhysician.FirstName = detail.PCPFirstName;
                patient.PrimaryCarePhysician.LastName = detail.PCPLastName;
                patient.PrimaryCarePhysician.Title = detail.PCPTitle;
                patient.SleepDoctor.FirstName = detail.SleepPhysicianFirstName;
                patient.SleepDoctor.LastName = detail.SleepPhysicianLastName;
                patient.SleepDoctor.Title = detail.SleepPhysicianTitle;
                patient.SleepLab = detail.SleepLabName;
                patient.CurrentTherapyMode = detail.TherapyMode;
                patient.CurrentDeviceName = detail.TherapyDevice;
                patient.TherapyStartDate = detail.ComplianceDataStart;
                patient.CurrentMaskDescription = detail.Mask;
                patient.CurrentMaskRxDate = detail.MaskRxDate;
                patient.CurrentHumidifierDescription = detail.Humidifier;
                patient.CurrentHumidifierRxDate = detail.HumidifierRxDate;
                patient.Active = detail.Active;
                patient.LastComplianceDate = detail.LastInteractionDate;
                patient.LastComplianceType = detail.LastInteractionType.ConvertEnumToString();
            }

            return patient;
        }

        /// <summary>
        /// The unit mode id is cast to UnitModes and mapped to a therapy mode. A device id that is
        /// not defined in DeviceType gives an empty device name instead of a number.
        /// </summary>
        public static HL7OrderData MapHL7OrderToReportDC(HL7Order order)
        {
            TherapyMode mode = TherapyModeUtilities.MapUnitMode((UnitModes)order.UnitModeID);
            string deviceName = Enum.IsDefined(typeof(DeviceType), order.DeviceID) ? ((DeviceType)order.DeviceID).ConvertEnumToString() : string.Empty;

            var report = new HL7OrderData
            {
                Active = order.Active,
                TherapyMode = mode,
                DeviceName = deviceName,
                EffectiveTime = order.EffectiveTime,
                TransactionTime = order.TransactionTime,
                Location = order.Location,
                OrderNumber = order.OrderNumber,
                PatientClass = order.PatientClass,
                UnitModeGroupID = order.UnitModeGroupID,
            };

            return report;
        }

        /// <summary>
        /// Keeps only the delivery medium and interaction time. The message contents themselves are
        /// not carried over.
        /// </summary>
        public static PatientMessagesClearedData MapMessageInteractionToReportDC(MessageInteraction messageInteraction)
        {
            DeliveryMedium deliveryMedium = GetDeliveryMedium(messageInteraction.DeliveryStatus);

            var messageData = new PatientMessagesClearedData
            {
                DeliveryMedium = deliveryMedium,
                InteractionTime = messageInteraction.InteractionTime
            };

            return messageData;
        }

        /// <summary>
        /// Only Canned and Custom messages are mapped. Any other type hits continue, which skips
        /// the shared date and recurrence fields and leaves the message out. The recurrence
        /// interval and delivery status become enum names for later translation. A value not
        /// defined in its enum gives a null key.
        /// </summary>
        public static PatientMessagesData MapPatientMessageSetToReportDC(PatientMessageSet messageSet)
        {
            var messages = new List<PatientBaseMessage>();
            PatientBaseMessage message;

            foreach (Encore.PatientDeviceMessage.Contract.Message deviceMessage in messageSet.Messages)
            {
                switch (deviceMessage.MessageType)
                {
                    case Encore.PatientDeviceMessage.Contract.MessageType.Canned:
                        message = new PatientCannedMessage()
                        {
                            MessageID = deviceMessage.MessageID,
                            PreemptiveMessage = deviceMessage.PreemptiveMessage
                        };
                        break;

                    case Encore.PatientDeviceMessage.Contract.MessageType.Custom:
                        message = new PatientCustomMessage()
                        {
                            MessageText = deviceMessage.MessageText
                        };
                        break;

                    default:
                        continue;
                }

                message.EffectiveDate = deviceMessage.EffectiveDate;
                message.RecurrenceCount = deviceMessage.RecurrenceCount;
                message.ExpectedEndDate = deviceMessage.ExpectedEndDate;
                message.RecurrenceIntervalTranslationKey = Enum.GetName(typeof(Encore.PatientDeviceMessage.Contract.MessageIntervalDays), deviceMessage.RecurrenceInterval);

                messages.Add(message);
            }

            var messageData = new PatientMessagesData
            {
                Messages = messages,
                InteractionTime = messageSet.MessageInteraction.InteractionTime,
                DeliveryStatusTranslationKey = Enum.GetName(typeof(Encore.PatientDeviceMessage.Contract.MessageStatus), messageSet.MessageInteraction.DeliveryStatus),
                ClearFactoryMessages = messageSet.MessageInteraction.ClearFactoryMessages
            };

            return messageData;
        }

        /// <summary>
        /// PatientDelete maps to PatientCleared and BatchClear maps to BatchCleared. Every other
        /// status, including ones added to the enum later, counts as DeviceRequest.
        /// </summary>
        private static DeliveryMedium GetDeliveryMedium(MessageStatus messageStatus)
        {
            switch (messageStatus)
            {
                case MessageStatus.PatientDelete:
                    return DeliveryMedium.PatientCleared;

                case MessageStatus.BatchClear:
                    return DeliveryMedium.BatchCleared;

                default:
                    return DeliveryMedium.DeviceRequest;
            }
        }

        /// <summary>
        /// Unknown core units fall back to cmH2O, so the pressure unit string is never empty.
        /// </summary>
        private static UnitOfPressure GetUnitOfPressure(EncoreUoP unitOfPressure)
        {
            switch (unitOfPressure)
            {
                case EncoreUoP.cmH2O:
                    return UnitOfPressure.cmH2O;

                case EncoreUoP.hPa:
                    return UnitOfPressure.hPa;

                case EncoreUoP.mmHg:
                    return UnitOfPressure.mmHg;

                default: return UnitOfPressure.cmH2O;
            }
        }

        /// <summary>
        /// Trim removes leading and trailing whitespace, so "   " and "\t" count as blank, while "
        /// a " does not.
        /// </summary>
        public static bool IsNullOrWhiteSpace(string value)
        {
            return string.IsNullOrEmpty(value) || value.Trim().Length == 0;
        }

        /// <summary>
        /// Each core entry's type is mapped by name before being stored. A null collection makes
        /// the foreach throw, so callers must pass a non-null set.
        /// </summary>
        public static ContactMethodsData MapContactMethodsDataEncoreToReporting(Encore.DataContainers.ContactMethodsData encoreContacts)
        {
            var reportingContacts = new ContactMethodsData();

            foreach (ContactMethodData encoreContactMethodData in encoreContacts)
            {
                ContactMethodType reportingContactType = MapContactMethodTypesEncoreToReporting(encoreContactMethodData.ContactMethodType);
                reportingContacts.SetValue(reportingContactType, encoreContactMethodData.ContactMethodValue);
            }

            return reportingContacts;
        }

        /// <summary>
        /// The result of TryParse is not checked. The returned value is whatever TryParse writes to
        /// its out parameter, whether or not the name matched.
        /// </summary>
        public static ContactMethodType MapContactMethodTypesEncoreToReporting(ContactMethodTypes encoreType)
        {
            string encoreString = encoreType.ToString();
            ContactMethodType parsedValue;
            EnumHelper.TryParse(encoreString, out parsedValue);

            return parsedValue;
        }

        /// <summary>
        /// A null address maps to null. Street3 is always set to an empty string, so the source
        /// address's third street line is never copied.
        /// </summary>
        public static AddressDC MapAddressEncoreToReporting(AddressData encoreAddress)
        {
            if (encoreAddress == null)
            {
                return null;
            }

            AddressDC reportingAddress = new AddressDC()
            {
                City = encoreAddress.City,
                Country = encoreAddress.Country,
                CountryName = encoreAddress.CountryName,
                PostalCode = encoreAddress.PostalCode,
                State = encoreAddress.State,
                Street1 = encoreAddress.Street1,
                Street2 = encoreAddress.Street2,
                Street3 = string.Empty,
            };

            return reportingAddress;
        }
    }
}
