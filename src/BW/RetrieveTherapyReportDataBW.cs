/*
 * Builds the settings objects that therapy, waveform and prescription reports are drawn from, and
 * chooses which report template to use. Every public GetTherapyReportSettings overload passes its
 * work to a private GetTherapyReportSettingsData variant. The patient-ID variant reads
 * patient-level entity settings, patient details, inactive days and patient-entered compliance,
 * then loads the summarized view and device for a clamped date range; the interaction variant does
 * the same work keyed by interaction; the PTD variants take already parsed device data and
 * settings from the caller. The referral overload turns raw bytes into device and summarized data,
 * builds demographics and parameters from manufacturer-level settings, and then uses the
 * parameters-based PTD variant. The class has no instance fields besides constants, so each call
 * gets its facades, DI data access objects and the thread's current identity again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Encore.BL.DataParsing;
using Encore.BL.Device;
using Encore.BL.DeviceDefinition.Parser;
using Encore.BL.Facades;
using Encore.BL.PrescriptionConversion;
using Encore.BL.Summarization.PTD.View;
using Encore.DataContainers;
using Encore.DataContainers.People;
using Encore.DataContainers.Prescription;
using Encore.DataContainers.Security;
using Encore.DAL.Interface;
using Encore.DAL.Interface.Prescription;
using Encore.DAL.Interface.Reporting;
using Encore.DAL.SQLServer.Prescription;
using Encore.DI;
using Encore.Logger;
using Encore.ReportsManagement.Contract.Factories;
using Encore.ReportsManagement.Contract.Interfaces;
using Encore.ReportTemplateManagement.Contract.DataContainers;
using Encore.ReportTemplateManagement.Contract.Enumerations;
using Encore.ReportTemplateManagement.Contract.Factories;
using Encore.ReportTemplateManagement.Contract.Interfaces;
using Encore.Utilities;
using Zentevik.Obtedex.ActiveReports.DataContainers;
using Zentevik.Obtedex.TherapyDataContainers.Base;
using Zentevik.Obtedex.TherapyDataContainers.DataParsing.Common;
using Zentevik.Obtedex.TherapyDataContainers.PTD;
using Zentevik.Obtedex.TherapyDataContainers.PSTD;
using Encore.DataContainers.Entity;
using Encore.BL;
using EntitySettingDefinitions = Encore.DataContainers.Entity.EntitySettingDefinitions;
using TemplateTypes = Encore.ReportTemplateManagement.Contract.Enumerations.TemplateTypes;
using Patient = Zentevik.Obtedex.ActiveReports.DataContainers.Patient;
using UnitOfPressure = Encore.DataContainers.UnitOfPressure;

namespace Encore.ReportsManagement.BW
#nullable enable
{
    /// <summary>
    /// The RetrieveTherapyReportDataBW class.
    /// </summary>
    public class RetrieveTherapyReportDataBW : IRetrieveTherapyReportData
    {
        /// <summary>
        /// The MAX_DISPLAY_DAYS_DEFAULT.
        /// </summary>
        const int MAX_DISPLAY_DAYS_DEFAULT = 7;
        /// <summary>
        /// Numeric IDs of the plain detailed and trend system templates. HandleVentTemplates uses
        /// them as switch labels; any other template ID passes through that method unchanged.
        /// </summary>
        const int DETAIL_TEMPLATE_ID = (int)TemplateTypes.SystemDetailedReport;
        const int TREND_TEMPLATE_ID = (int)TemplateTypes.SystemTrendReport;

        /// <summary>
        /// This function returns the report template by template ID.
        /// </summary>
        /// <param name="templateID">Report template ID</param>
        /// <returns>report template</returns>
        public ReportTemplate GetReportTemplateByID(int templateID)
        {
            // The template is fetched through the template-management factory. The result and its
            // ReportComponents are used directly, so the ID must resolve to a stored template.
            var reportTemplateDC = ReportTemplateManagementFactory.GetObject<IReportTemplateManagement>()
                .GetTemplateByID(templateID);

            // Each component container maps one-to-one to a ReportComponent. Select keeps the
            // source order, and Order values are copied rather than recomputed.
            var reportComponents = reportTemplateDC.ReportComponents.Select(GetReportComponentFromDC).ToList();

            var reportTemplate = new ReportTemplate
            {
                TemplateName = reportTemplateDC.TemplateName,
                ReportComponents = reportComponents
            };

            return reportTemplate;
        }

        /// <summary>
        /// Copies the five component properties field by field from the template-management data
        /// container into the report-side type, with no conversion of any value.
        /// </summary>
        private ReportComponent GetReportComponentFromDC(ReportComponentDC dc)
        {
            var component = new ReportComponent()
            {
                Component = dc.Component,
                DateSupported = dc.DateSupported,
                Order = dc.Order,
                SectionType = dc.SectionType,
                Type = dc.Type,
            };

            return component;
        }

        /// <summary>
        /// Returns the prescription in effect at the end of the session with the highest key that
        /// does not fall on an inactive day, mapped for display in the patient's pressure unit and
        /// the current UI culture. Returns null when there are no summarized days or sessions, when
        /// every session falls on an inactive day, when conversion yields null, or when any step
        /// inside the try throws; exceptions are logged.
        /// </summary>
        public DeviceRxInteraction? GetPrescriptionFromPSTD(PatientSummarizedTherapyData pstd, int patientId)
        {
            DeviceRxInteraction? devicePrescription = null;
            // The factory results are not kept; both facades are created here before any data
            // access object is resolved.
            DeviceFacade.Factory();
            PrescriptionFacade.Factory();

            // The data access object is resolved by name from the DI container and cast. A
            // registration of another type would throw InvalidCastException at this point, which
            // is before the try block starts.
            IDeviceRxDataAccess deviceRxDAO = (IDeviceRxDataAccess)DIContext.GetObject("DeviceRxDataAccess");

            // The null-conditional check treats a null pstd the same as one with no summarized
            // days: both go straight to returning null.
            if (pstd?.SummarizedDays != null && pstd.SummarizedDays.Count > 0)
            {
                try
                {
                    DeviceRxData? deviceRx = null;

                    // Inactive days are loaded once before the loop, so each session key is
                    // checked with a binary-search ContainsKey instead of one query per session.
                    var ignoredDays = GetIgnoredDays(patientId);
                    if (pstd.SummarizedSessions != null && pstd.SummarizedSessions.Count > 0)
                    {
                        // Walks the session keys from the last index down to zero. Keys are
                        // indexed in sorted order, so the first session accepted has the highest
                        // key, and the break below ends the scan there. Example: sessions on three
                        // days where the last day is inactive give the prescription for the middle
                        // day.
                        for (int i = pstd.SummarizedSessions.Count - 1; i >= 0; i--)
                        {
                            // Only the date part of the session key is compared with the
                            // inactive-day keys. TryGetValue then fetches the session stored under
                            // the full key.
                            if ((!ignoredDays.ContainsKey(pstd.SummarizedSessions.Keys[i].Date)) && (pstd.SummarizedSessions.TryGetValue(pstd.SummarizedSessions.Keys[i], out SummarizedSession summarizedSession)))
                            {
                                // Patient data is loaded only for the accepted session, because
                                // the loop breaks right after. The patient's time-zone offset
                                // converts the session end time and is also passed to the
                                // prescription conversion.
                                IRetrieveInteractionReportData retrieveInteractionReportDataBO = ReportsManagementFactory.GetObject<IRetrieveInteractionReportData>();
                                Patient patient = retrieveInteractionReportDataBO.GetPatientData(patientId);
                                double patientTimeZoneOffset = patient.PatientTimeZoneOffset;

                                // The session end time is in patient-local time; the stored
                                // prescription settings are looked up by its UTC equivalent.
                                var date = Utility.ToUTCTime(summarizedSession.Information.EndTime, patientTimeZoneOffset);

                                var rxForSummarizeSession = deviceRxDAO.LoadDevicePrescriptionSettingsByDate(date, patientId);
                                // Combines the session information with the prescription settings
                                // stored for that UTC moment into a DeviceRxData. If this yields
                                // null, the mapping below is skipped and the method returns null.
                                deviceRx = PrescriptionConverter.ConvertUDFRxToEncoreRx(patientId, summarizedSession.Information, rxForSummarizeSession, patientTimeZoneOffset);
                                break;
                            }
                        }
                        if (deviceRx != null)
                        {
                            // Translations follow the calling thread's UI culture, so the same
                            // prescription can show different labels depending on the request
                            // culture.
                            Dictionary<string, string> translations = DeviceDefinitionUtilities.GetTranslations(Thread.CurrentThread.CurrentUICulture);
                            string unitOfPressure = CoreReportUtilities.GetPatientUnitOfPressure(patientId);
                            // Maps the converted prescription to the display type using the
                            // pressure unit configured for this patient.
                            devicePrescription = CoreReportUtilities.MapDeviceRxDataToDeviceRxInteraction(deviceRx, unitOfPressure, translations);
                        }
                    }
                }
                catch (System.Exception e)
                {
                    // Any failure in lookup, conversion or mapping is logged with this class as
                    // the source and then swallowed. Because assignment to devicePrescription is
                    // the last step in the try, a caught exception always leads to a null return.
                    Log.LogError("GetPrescriptionFromPSTD - SystemException Caught", e, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
                }
            }
            return devicePrescription;
        }

        /// <summary>
        /// Builds a lookup of the patient's inactive days keyed by the day itself; the value
        /// repeats the key because only membership is used. A null result from the data access
        /// gives an empty list. The dates must be distinct, since SortedList.Add throws
        /// ArgumentException on a repeated key.
        /// </summary>
        private SortedList<DateTime, DateTime> GetIgnoredDays(int patientId)
        {
            var ignored = new SortedList<DateTime, DateTime>(); // use DateTime as key for sorting and easy search

            // The data access object is resolved by name from the DI container and cast to its
            // interface.
            IPatientTherapyDataDataAccess patientTherapyDataDataAccessDAO = (IPatientTherapyDataDataAccess)DIContext.GetObject("PatientTherapyDataDataAccess");
            var inactiveDays = patientTherapyDataDataAccessDAO.GetInactiveDaysByPatient(patientId);

            if (inactiveDays != null)
            {
                foreach (var inactiveDay in inactiveDays)
                {
                    ignored.Add(inactiveDay, inactiveDay);
                }
            }

            return ignored;
        }

        /// <summary>
        /// retrieve waveform report information
        /// </summary>
        /// <param name="patientId" />
        /// <param name="patient" />
        /// <param name="selectedDate" />
        /// <returns></returns>
        public WaveformReportSettings GetWaveformReportData(int patientId, Patient patient, DateTime selectedDate)
        {
            // Fixed lower and upper bounds that clamp the selected day before it is used for the
            // summarized-data query.
            var minDateTime = new DateTime(1900, 1, 1);
            var maxDateTime = new DateTime(2099, 12, 31);

            var selectedDateStart = selectedDate.Date;
            // The end is one millisecond before the same clock time on the next day. For a
            // selectedDate at midnight, that is the last millisecond of the selected day.
            var selectedDateEnd = selectedDate + TimeSpan.FromDays(1) - TimeSpan.FromMilliseconds(1);

            var reportSettings = new WaveformReportSettings();
            reportSettings.Patient = patient;
            // Start and end are clamped separately, and each comparison uses only the date part. A
            // day before the lower bound starts the selection at that bound; a day after the upper
            // bound ends it at that bound.
            reportSettings.SelectionStartDate = selectedDate.Date < minDateTime ? minDateTime : selectedDateStart;
            reportSettings.SelectionEndDate = selectedDate.Date > maxDateTime ? maxDateTime : selectedDateEnd;

            // The list holds only DateTime.MinValue, so no real calendar day is passed to View as
            // excluded. LoadExcludedAndInactiveDays builds the same single-entry list when
            // inactive days are included.
            List<DateTime> excludeComplianceDays = new List<DateTime>
            {
                DateTime.MinValue
            };

            // Loads the summarized therapy data for the clamped one-day window. The view comes
            // back through the out parameter and is stored on the settings.
            PatientSummarizedTherapyDataViewing.View(patientId, new EncoreDay(reportSettings.SelectionStartDate), new EncoreDay(reportSettings.SelectionEndDate), excludeComplianceDays, out PatientSummarizedTherapyDataView view);

            reportSettings.View = view;

            // The waveform view wraps view.Day and is not kept afterwards; the report reaches the
            // day data only through reportSettings.View.
            WaveFormView waveformView = new WaveFormView(view.Day);
            waveformView.GetWaveforms();

            // Converts the selected local day to UTC and shifts it by the patient's start-of-day
            // hour, so the device query covers the patient's therapy day rather than the calendar
            // day. Example: with StartOfDayHour 12, the window runs from noon of the selected day
            // to noon of the next day, in patient time expressed as UTC.
            DateTime startTime = Utility.ToUTCTime(reportSettings.SelectionStartDate, patient.PatientTimeZoneOffset);
            DateTime dateBegin = startTime.AddHours(patient.StartOfDayHour);
            // Takes the date of the selection end plus one day, so the upper bound falls on the
            // start-of-day hour of the day after SelectionEndDate, even though SelectionEndDate
            // itself sits just before midnight.
            DateTime dateEnd = Utility.ToUTCTime(reportSettings.SelectionEndDate.Date.AddDays(1), patient.PatientTimeZoneOffset).AddHours(patient.StartOfDayHour);

            DeviceFacade deviceFacade = DeviceFacade.Factory();
            // The most recent device model seen in that window supplies the name, model, serial
            // number and firmware shown on the report. The result is used without a check, so a
            // device record is expected to exist.
            DeviceData latestDeviceTypeData = deviceFacade.GetLastDeviceModel(patientId, dateBegin, dateEnd);

            reportSettings.DeviceData = new DeviceInfo()
            {
                DeviceName = latestDeviceTypeData.Description,
                DeviceModel = latestDeviceTypeData.Model,
                DeviceSerialNumber = latestDeviceTypeData.SerialNumber,
                DeviceFirmwareVersion = latestDeviceTypeData.DeviceFirmwareVersion
            };
            // The office counts as international only when the signed-in identity is an
            // EncoreIdentity whose office country is set and is not the United States. Any other
            // principal counts as domestic. This is the same rule IsOfficeInternational applies.
            if (Thread.CurrentPrincipal.Identity is EncoreIdentity encIdentity)
            {
                reportSettings.IsOfficeInternational = encIdentity.OfficeCountry != Country.UnitedStates && encIdentity.OfficeCountry != 0;
            }
            else
            {
                reportSettings.IsOfficeInternational = false;
            }
            // The auto-trial flag comes from the patient object, and the pressure unit comes from
            // the patient's settings rather than from the view.
            reportSettings.IsPatientStuckInAutoTrial = patient.IsPatientStuckInAutoIQTrial;
            reportSettings.UnitOfPressure = CoreReportUtilities.GetPatientUnitOfPressure(patientId);

            return reportSettings;
        }

        /// <summary>
        /// retrieve waveform report information
        /// </summary>
        /// <param name="patientId" />
        /// <param name="patient" />
        /// <param name="selectedDate" />
        /// <returns></returns>
        public WaveformReportSettings GetWaveformReportData(int patientId, Patient patient, DateTime selectedDate, PatientSummarizedTherapyDataView view)
        {
            // Uses the same clamping as the overload above, but the caller supplies the summarized
            // view, so no View query and no waveform step run here.
            var minDateTime = new DateTime(1900, 1, 1);
            var maxDateTime = new DateTime(2099, 12, 31);

            var selectedDateStart = selectedDate.Date;
            var selectedDateEnd = selectedDate + TimeSpan.FromDays(1) - TimeSpan.FromMilliseconds(1);

            var reportSettings = new WaveformReportSettings();
            reportSettings.Patient = patient;
            reportSettings.SelectionStartDate = selectedDate.Date < minDateTime ? minDateTime : selectedDateStart;
            reportSettings.SelectionEndDate = selectedDate.Date > maxDateTime ? maxDateTime : selectedDateEnd;

            // The view is stored as given; its Day data is not touched in this overload.
            reportSettings.View = view;

            // The device window is computed exactly as in the other overload: from the
            // start-of-day hour of the selected day to that hour on the following day, converted
            // to UTC with the patient's offset.
            DateTime startTime = Utility.ToUTCTime(reportSettings.SelectionStartDate, patient.PatientTimeZoneOffset);
            DateTime dateBegin = startTime.AddHours(patient.StartOfDayHour);
            DateTime dateEnd = Utility.ToUTCTime(reportSettings.SelectionEndDate.Date.AddDays(1), patient.PatientTimeZoneOffset).AddHours(patient.StartOfDayHour);

            DeviceFacade deviceFacade = DeviceFacade.Factory();
            DeviceData latestDeviceTypeData = deviceFacade.GetLastDeviceModel(patientId, dateBegin, dateEnd);

            reportSettings.DeviceData = new DeviceInfo()
            {
                DeviceName = latestDeviceTypeData.Description,
                DeviceModel = latestDeviceTypeData.Model,
                DeviceSerialNumber = latestDeviceTypeData.SerialNumber,
                DeviceFirmwareVersion = latestDeviceTypeData.DeviceFirmwareVersion
            };
            // Same identity rule as the other overload: only a set, non-United-States office
            // country counts as international.
            if (Thread.CurrentPrincipal.Identity is EncoreIdentity encIdentity)
            {
                reportSettings.IsOfficeInternational = encIdentity.OfficeCountry != Country.UnitedStates && encIdentity.OfficeCountry != 0;
            }
            else
            {
                reportSettings.IsOfficeInternational = false;
            }
            reportSettings.IsPatientStuckInAutoTrial = patient.IsPatientStuckInAutoIQTrial;
            reportSettings.UnitOfPressure = CoreReportUtilities.GetPatientUnitOfPressure(patientId);

            return reportSettings;
        }

        /// <summary>
        /// This function returns the Therapy report settings for the given interaction and patient
        /// </summary>
        /// <param name="softwareVersion" />
        /// <param name="patientID" />
        /// <param name="patient" />
        /// <param name="startDate" />
        /// <param name="endDate" />
        /// <param name="reportComplianceByBlowerTime" />
        /// <param name="maxDetailDays" />
        /// <returns></returns>
        public TherapyReportSettings GetTherapyReportSettings(string softwareVersion, int patientID, Patient patient,
            DateTime startDate, DateTime endDate, bool reportComplianceByBlowerTime,
            int maxDetailDays)
        {
            // Passes reportComplianceByBlowerTime and maxDetailDays through unchanged. Inactive
            // days stay excluded, and minimum hours stay at the patient's entity setting.
            return GetTherapyReportSettingsData(softwareVersion, patientID, patient, startDate, endDate, reportComplianceByBlowerTime, maxDetailDays);
        }

        public TherapyReportSettings GetTherapyReportSettings(int patientID, DateTime startDate, DateTime endDate, int maxDetailDays)
        {
            // Passing null for the patient makes LoadPatientData fetch the patient by ID. The
            // software version is empty and blower-time compliance is off.
            return GetTherapyReportSettingsData(String.Empty, patientID, null!, startDate, endDate, false, maxDetailDays);
        }

        public TherapyReportSettings GetTherapyReportSettings(int patientID, DateTime startDate, DateTime endDate)
        {
            // maxDetailDays also falls back to MAX_DISPLAY_DAYS_DEFAULT through the optional
            // parameter's default value.
            return GetTherapyReportSettingsData(String.Empty, patientID, null!, startDate, endDate);
        }

        public TherapyReportSettings GetTherapyReportSettings(string softwareVersion, int interactionID, Patient patient, bool reportComplianceByBlowerTime, int maxDetailDays)
        {
            // Interaction-based path: the patient ID is derived from the interaction rather than
            // passed in by the caller.
            return GetTherapyReportSettingsData(softwareVersion, interactionID, patient, reportComplianceByBlowerTime, maxDetailDays);
        }

        /// <summary>
        /// This function returns the Therapy report settings for PTD
        /// </summary>
        /// <param name="softwareVersion"></param>
        /// <param name="ptd" />
        /// <param name="view" />
        /// <param name="patDemographics" />
        /// <param name="deviceData" />
        /// <param name="minHoursPerDay" />
        /// <param name="unitOfPressure" />
        /// <param name="leakDisplayed" />
        /// <param name="country" />
        /// <param name="maxDetailDays" />
        /// <returns>therapy report settings</returns>
        public TherapyReportSettings GetTherapyReportSettings(string softwareVersion, PatientTherapyDeviceData ptd, PatientSummarizedTherapyDataView view, PatientDemographics patDemographics, DeviceData deviceData, int minHoursPerDay, UnitOfPressure unitOfPressure, LeakDisplayed leakDisplayed, Country country, int maxDetailDays)
        {
            // PTD path where the caller supplies demographics, device and display settings; no
            // entity settings, inactive days or compliance data are loaded.
            return GetTherapyReportSettingsData(softwareVersion, ptd, view, patDemographics, deviceData, minHoursPerDay, unitOfPressure, leakDisplayed, country, maxDetailDays);
        }

        public TherapyReportSettings GetTherapyReportSettings(string softwareVersion, PatientTherapyDeviceData ptd, PatientSummarizedTherapyDataView view, PatientDemographics patDemographics, DeviceData deviceData, int minHoursPerDay, UnitOfPressure unitOfPressure, LeakDisplayed leakDisplayed, Country country, DateTime selectionStartDate, DateTime selectionEndDate, int maxDetailDays)
        {
            // Same as the PTD overload above, plus an explicit selection window that is copied
            // onto the settings.
            return GetTherapyReportSettingsData(softwareVersion, ptd, view, patDemographics, deviceData, minHoursPerDay, unitOfPressure, leakDisplayed, country, selectionStartDate, selectionEndDate, maxDetailDays);
        }

        /// <summary>
        /// This function returns the Therapy report settings for the given interaction and patient
        /// </summary>
        /// <param name="softwareVersion"></param>
        /// <param name="patientID" />
        /// <param name="patient" />
        /// <param name="startDate" />
        /// <param name="endDate" />
        /// <param name="IncludeInActiveDays" />
        /// <param name="minimumHours" />
        /// <param name="reportComplianceByBlowerTime" />
        /// <param name="maxDetailDays" />
        /// <returns></returns>
        public TherapyReportSettings GetTherapyReportSettings(string softwareVersion, int patientID, Patient patient, DateTime startDate, DateTime endDate, bool IncludeInActiveDays, int minimumHours, bool reportComplianceByBlowerTime, int maxDetailDays)
        {
            // The argument order differs from the private method: IncludeInActiveDays and
            // minimumHours move behind maxDetailDays.
            return GetTherapyReportSettingsData(softwareVersion, patientID, patient, startDate, endDate, reportComplianceByBlowerTime, maxDetailDays, IncludeInActiveDays, minimumHours);
        }

        public TherapyReportSettings GetTherapyReportSettings(string softwareVersion, int patientID, Patient patient, DateTime startDate, DateTime endDate, bool includeInActiveDays, int minimumHours, bool reportComplianceByBlowerTime, int maxDetailDays, bool useUKFeatureNHSNumber)
        {
            // Adds the NHS-number override on top of the inactive-day and minimum-hours options.
            return GetTherapyReportSettingsData(softwareVersion, patientID, patient, startDate, endDate, reportComplianceByBlowerTime, maxDetailDays, includeInActiveDays, minimumHours, useUKFeatureNHSNumber);
        }

        public TherapyReportSettings GetTherapyReportSettings(int patientID, DateTime startDate, DateTime endDate, bool includeInActiveDays, int minimumHours, int maxDetailDays)
        {
            // The patient is null, so it is looked up by ID; blower-time compliance is off.
            return GetTherapyReportSettingsData(String.Empty, patientID, null!, startDate, endDate, false, maxDetailDays , includeInActiveDays, minimumHours);
        }

        public TherapyReportSettings GetTherapyReportSettings(int patientID, DateTime startDate, DateTime endDate, bool IncludeInActiveDays, int minimumHours, bool reportComplianceByBlowerTime, int maxDetailDays)
        {
            // Same as the overload above, except that the caller chooses blower-time compliance.
            return GetTherapyReportSettingsData(String.Empty, patientID, null!, startDate, endDate, reportComplianceByBlowerTime, maxDetailDays, IncludeInActiveDays, minimumHours);
        }
        
        public TherapyReportSettings GetTherapyReportSettings(int patientID, DateTime startDate, DateTime endDate, bool includeInActiveDays, bool reportComplianceByBlowerTime, int maxDetailDays)
        {
            // minHoursPerDay stays null, so the patient's MinHoursPerDay entity setting is used.
            return GetTherapyReportSettingsData(String.Empty, patientID, null!, startDate, endDate, reportComplianceByBlowerTime, maxDetailDays, includeInActiveDays);
        }
        
        public TherapyReportSettings GetTherapyReportSettings(string softwareVersion, int patientID, Patient patient, DateTime startDate, DateTime endDate, bool reportComplianceByBlowerTime, int maxDetailDays, bool useUKFeatureNHSNumber)
        {
            // Passes false for includeInactiveDays and default (null for int?) for minHoursPerDay,
            // so only the NHS-number flag overrides the loaded settings.
            return GetTherapyReportSettingsData(softwareVersion, patientID, patient, startDate, endDate, reportComplianceByBlowerTime, maxDetailDays, false, default, useUKFeatureNHSNumber);
        }

        /// <summary>
        /// This function returns the Therapy report settings for PTD
        /// </summary>
        /// <param name="softwareVersion"></param>
        /// <param name="ptd" />
        /// <param name="view" />
        /// <param name="deviceData" />
        /// <param name="startDate" />
        /// <param name="endDate" />
        /// <param name="reportParams" />
        /// <returns>therapy report settings</returns>
        public TherapyReportSettings GetTherapyReportSettings(string softwareVersion, PatientTherapyDeviceData ptd, PatientSummarizedTherapyDataView view, DeviceData deviceData, DateTime startDate, DateTime endDate, TherapyDataReportParameters reportParams)
        {
            // Settings come from reportParams, and only the values it actually carries are
            // applied.
            return GetTherapyReportSettingsData(softwareVersion, ptd, view, deviceData, startDate, endDate, reportParams);
        }

        /// <summary>
        /// This function returns the Therapy report settings for PTD
        /// </summary>
        /// <param name="softwareVersion">Software Version</param>
        /// <param name="refPatientId">patientData Id</param>
        /// <param name="data">Data bytes</param>
        /// <param name="referralPatient">Referral Patient</param>
        /// <param name="tzOffset">Representing client time zone offset</param>
        /// <returns>therapy report settings</returns>
        public TherapyReportSettings GetTherapyReportSettings(string softwareVersion, int refPatientId, byte[] data, ReferralPatient referralPatient, double tzOffset)
        {
            // Device details come straight from the referral record; no device lookup runs.
            DeviceData device = new DeviceData
            {
                Model = referralPatient.DeviceModelNumber,
                Description = referralPatient.DeviceDescription,
                SerialNumber = referralPatient.DeviceSerialNumber,
                DeviceFirmwareVersion = referralPatient.DeviceFirmwareVersion
            };

            var appConfig = AppConfigFacade.Factory();
            // Includes the EnforceValues descriptor as well as the default and patient groups,
            // which LoadEntitySettings does not request.
            var settingDefinitions = EntitySettingDefinitions
                .GetDefinitionsWithAnyOfTheseDescriptors(new[] { EntitySettingDescriptor.DefaultGroup, EntitySettingDescriptor.PatientGroup, EntitySettingDescriptor.EnforceValues })
                .ToList();
            // session required for currentUser use in below call. Don't remove!
            var encoreEntitySettings = appConfig.GetEntitySettings(settingDefinitions.AsEnumerable()!,
                                       EntityHierarchyLevel.Manufacturer, SecurityFacade.CurrentIdentity.CompanyId, false);
            // Settings are resolved at manufacturer level for the current identity's company
            // rather than per patient. The same start-of-day hour is used both to process the
            // bytes and on the demographics.
            int startOfDayHour = encoreEntitySettings.GetSettingByDefinition(EntitySettingDefinitions.PatientStartOfDayHour).GetValue<int>();
            // The company country's enum name, as text, becomes the demographics' Country value.
            string? country = SecurityFacade.CurrentIdentity.CompanyCountry.ToString();

            // Deserializes the raw bytes into device data (the return value) and summarized
            // therapy data (the out value). Days are bucketed using the start-of-day hour and the
            // client's offset.
            var ptdDeserialized = SummarizedTherapyDataRetriever.ProcessReferralPatientData(
                data: data,
                startOfDayHour: startOfDayHour,
                clientOffset: tzOffset,
                summarizedTherapyData: out var processedData);
            
            // An empty exclusion list means no day is treated as inactive for a referral report.
            PatientSummarizedTherapyDataViewing.View(refPatientId, processedData, new List<DateTime>(), out var view);

            // The time-zone offset is the client's tzOffset, the same value used to process the
            // bytes, so local times on the report match the day bucketing.
            PatientDemographics patDemographics = new PatientDemographics
            {
                PatientGUID = referralPatient.GUID,
                TimeZoneOffset = tzOffset,
                FirstName = referralPatient.FirstName,
                LastName = referralPatient.LastName,
                PcpFirstName = referralPatient.SleepDoctorFirstName,
                PcpLastName = referralPatient.SleepDoctorLastName,
                BirthDate = referralPatient.BirthDate,
                City = referralPatient.City,
                State = referralPatient.State,
                HomePhone = referralPatient.HomePhone,
                SleepLab = referralPatient.SleepLabName,
                Email = referralPatient.Email,
                StartOfDayHour = encoreEntitySettings
                    .GetSettingByDefinition(EntitySettingDefinitions.PatientStartOfDayHour).GetValue<int>(),
                Country = country
            };
            // Display settings come from the manufacturer-level settings. Detail days use
            // MAX_DISPLAY_DAYS_DEFAULT, and the office is never treated as international on this
            // path.
            TherapyDataReportParameters reportParams = new TherapyDataReportParameters
            {
                PatientDemographics = CoreReportUtilities.MapPatientDemographicsToPatient(patDemographics),
                MaxDetailDays = MAX_DISPLAY_DAYS_DEFAULT,
                MinimumComplianceHours = encoreEntitySettings.GetSettingByDefinition(EntitySettingDefinitions.MinHoursPerDay).GetValue<int>(),
                LeakDisplayed = (LeakDisplayed)encoreEntitySettings.GetSettingByDefinition(EntitySettingDefinitions.LeakDisplayed).GetValue<int>(),
                UnitOfPressure = (UnitOfPressure)encoreEntitySettings.GetSettingByDefinition(EntitySettingDefinitions.UnitOfPressure).GetValue<int>(),
                IsOfficeInternational = false,
                UnitOfTemperature = (UnitOfTemperature)encoreEntitySettings.GetSettingByDefinition(EntitySettingDefinitions.UnitOfTemperature).GetValue<int>()
            };

            // The selection window spans the data actually present, from the view's first to its
            // last data date, date part only.
            return GetTherapyReportSettings(softwareVersion, ptdDeserialized, view,
                device,
                view.DataStartDate.Date,
                view.DataEndDate.Date,
                reportParams);
        }

        /// <summary>
        /// This function returns the Therapy report settings for the patient
        /// </summary>
        /// <param name="softwareVersion">Software Version</param>
        /// <param name="patientID">Patient Id</param>
        /// <param name="patient">Patient Object</param>
        /// <param name="startDate">Start date</param>
        /// <param name="endDate">End date</param>
        /// <param name="reportComplianceByBlowerTime">Blower time for compliance</param>
        /// <param name="maxDetailDays">Days to be shown</param>
        /// <param name="includeInactiveDays">Include inactive days</param>
        /// <param name="minHoursPerDay">Minimum hours per day</param>
        /// <param name="useUKFeatureNHSNumber">Use NHS Number</param>
        /// <returns>data used to display an interaction report</returns>
        private TherapyReportSettings GetTherapyReportSettingsData(
            string softwareVersion, 
            int patientID, 
            Patient patient,
            DateTime startDate,
            DateTime endDate,
            bool reportComplianceByBlowerTime = false,
            int maxDetailDays = MAX_DISPLAY_DAYS_DEFAULT,
            bool includeInactiveDays = false, 
            int? minHoursPerDay = null, 
            bool? useUKFeatureNHSNumber = null
            )
        {
            // Order matters here. Entity settings load first, so the explicit minimum-hours and
            // NHS overrides win. Patient data loads before compliance and the device lookup, which
            // both read the patient's time zone. Inactive days load before View, which consumes
            // them.
            var reportSettings = new TherapyReportSettings();
            
            // Load entity settings into the report settings
            LoadEntitySettings(reportSettings, patientID);
            // Null keeps the patient's MinHoursPerDay setting; for example, minHoursPerDay 4
            // replaces a configured 6.
            if (minHoursPerDay != null)
            {
                reportSettings.MinimumComplianceHours = (int)minHoursPerDay;
            }
            // Null keeps the patient's UseNHSNumber setting loaded above.
            if (useUKFeatureNHSNumber != null)
            {
                reportSettings.UseNHSNumber = (bool)useUKFeatureNHSNumber;
            }

            // No country is passed, so the current thread's identity decides.
            reportSettings.IsOfficeInternational = IsOfficeInternational();
            
            // Load patient data
            LoadPatientData(reportSettings, patientID, patient);
            // Load excluded and inactive days
            LoadExcludedAndInactiveDays(reportSettings, patientID, includeInactiveDays);
            // Patient Reported Compliance Days
            reportSettings.PatientEnteredCompliance = GetPatientReportedCompliance(patientID, reportSettings.Patient);

            // These bounds clamp the requested range before the query. A start before the lower
            // bound, or an end after the upper bound, is replaced by that bound; the other side of
            // the range is kept.
            var min = new DateTime(1900, 1, 1);
            var max = new DateTime(2099, 12, 31);

            var start = startDate < min ? min : startDate;
            var end = endDate > max ? max : endDate;

            // InactiveDays is either the patient's inactive days or, when those are included, the
            // single DateTime.MinValue entry.
            PatientSummarizedTherapyDataViewing.View(patientID, new EncoreDay(start), new EncoreDay(end), reportSettings.InactiveDays, out var view);
            reportSettings.View = view;

            // The waveform view wraps view.Day and is not stored; only the view reaches the
            // settings.
            var waveformView = new WaveFormView(view.Day);
            waveformView.GetWaveforms();

            // The device window uses the clamped range and the patient's time zone and
            // start-of-day hour, so reportSettings.Patient must already be loaded.
            reportSettings.DeviceData = GetDeviceTypeAndModel(patientID, reportSettings.Patient, start, end);
            reportSettings.SoftwareVersion = softwareVersion;
            reportSettings.MaxDisplayDays = maxDetailDays;
            reportSettings.ReportComplianceByBlowertime = reportComplianceByBlowerTime;
            // The clamped values, not the raw arguments, are stored as the selection.
            reportSettings.SelectionStart = start;
            reportSettings.SelectionEnd = end;
            // Reads the shouldCombinePsuedoSessions configuration value, defaulting to "true".
            // Boolean.Parse accepts true or false in any letter case and throws FormatException
            // for any other text.
            reportSettings.shouldCombinePsuedoSessions = Boolean.Parse(Config.GetString("shouldCombinePsuedoSessions", "true"));
            return reportSettings;
        }

        /// <summary>
        /// This function returns the Therapy report settings for the interaction and patient
        /// </summary>
        /// <param name="softwareVersion"></param>
        /// <param name="interactionID" />
        /// <param name="patient" />
        /// <param name="reportComplianceByBlowerTime" />
        /// <param name="maxDetailDays" />
        /// <returns>data used to display an interaction report</returns>
        private TherapyReportSettings GetTherapyReportSettingsData(string softwareVersion, int interactionID, Patient patient, bool reportComplianceByBlowerTime, int maxDetailDays)
        {
            var reportSettings = new TherapyReportSettings();

            // Maps the interaction to its patient first. Every patient-level lookup below uses
            // that ID, while the view, waveforms and device use the interaction.
            var therapyDataDAO = (ITherapyDataAccess)DIContext.GetObject("TherapyDataAccess");
            var patientId = therapyDataDAO.GetPatientIDByInteraction(interactionID);

            LoadEntitySettings(reportSettings, patientId);
            reportSettings.IsOfficeInternational = IsOfficeInternational();
            LoadPatientData(reportSettings, patientId, patient);
            // On this path inactive days are always excluded.
            LoadExcludedAndInactiveDays(reportSettings, patientId, false);
            reportSettings.PatientEnteredCompliance = GetPatientReportedCompliance(patientId, reportSettings.Patient);

            // The view is built from the interaction's data instead of a date range.
            PatientSummarizedTherapyDataViewing.View(patientId, interactionID, reportSettings.InactiveDays, out var view);
            reportSettings.View = view;

            var waveformView = new WaveFormView(view.Day);
            // Waveforms are limited to the data of this interaction.
            waveformView.GetWaveforms(interactionID);

            // The device comes from the interaction itself rather than from a date window.
            reportSettings.DeviceData = PatientTherapyDataManagementFacade.GetDeviceTypeAndModel(interactionID);
            reportSettings.SoftwareVersion = softwareVersion;
            reportSettings.MaxDisplayDays = maxDetailDays;
            reportSettings.ReportComplianceByBlowertime = reportComplianceByBlowerTime;
            reportSettings.shouldCombinePsuedoSessions = Boolean.Parse(Config.GetString("shouldCombinePsuedoSessions", "true"));
            return reportSettings;
        }

        /// <summary>
        /// This function returns the Therapy report settings for interaction and patient
        /// </summary>
        /// <param name="softwareVersion"></param>
        /// <param name="ptd">PTD data (parsed)</param>
        /// <param name="view"></param>
        /// <param name="patDemographics">Patient demographics data</param>
        /// <param name="deviceData"></param>
        /// <param name="minHoursPerDay"></param>
        /// <param name="unitOfPressure"></param>
        /// <param name="leakDisplayed"></param>
        /// <param name="country"></param>
        /// <param name="maxDetailDays"></param>
        /// <returns></returns>
        private TherapyReportSettings GetTherapyReportSettingsData(string softwareVersion, PatientTherapyDeviceData ptd, PatientSummarizedTherapyDataView view, PatientDemographics patDemographics, DeviceData deviceData, int minHoursPerDay, UnitOfPressure unitOfPressure, LeakDisplayed leakDisplayed, Country country, int maxDetailDays)
        {
            // Values come from the arguments; no entity settings, inactive days or patient-entered
            // compliance are loaded.
            TherapyReportSettings reportSettings = new TherapyReportSettings();

            reportSettings.SoftwareVersion = softwareVersion;

            WaveFormView waveformView = new WaveFormView(view.Day);
            // Waveforms are taken from the supplied PTD rather than from stored data.
            waveformView.GetWaveforms(ptd);

            reportSettings.View = view;
            reportSettings.Patient = CoreReportUtilities.MapPatientDemographicsToPatient(patDemographics);
            reportSettings.DeviceData = PatientTherapyDataManagementFacade.MapDeviceDataToDevice(deviceData);
            reportSettings.MinimumComplianceHours = minHoursPerDay;
            reportSettings.UnitOfPressure = unitOfPressure;
            reportSettings.LeakDisplayed = leakDisplayed;
            // The country is passed explicitly, so the thread identity is not consulted;
            // Country.UnitedStates or 0 gives false.
            reportSettings.IsOfficeInternational = IsOfficeInternational(country);
            reportSettings.MaxDisplayDays = maxDetailDays;
            reportSettings.PTD = ptd;
            reportSettings.shouldCombinePsuedoSessions = Boolean.Parse(Config.GetString("shouldCombinePsuedoSessions", "true"));
            return reportSettings;
        }

        private TherapyReportSettings GetTherapyReportSettingsData(string softwareVersion, PatientTherapyDeviceData ptd, PatientSummarizedTherapyDataView view, PatientDemographics patDemographics, DeviceData deviceData, int minHoursPerDay, UnitOfPressure unitOfPressure, LeakDisplayed leakDisplayed, Country country, DateTime selectionStartDate, DateTime selectionEndDate, int maxDetailDays)
        {
            TherapyReportSettings reportSettings = new TherapyReportSettings();

            reportSettings.SoftwareVersion = softwareVersion;
            reportSettings.View = view;

            // View is assigned before this step because the waveform view reads its Day from
            // reportSettings.View.
            WaveFormView waveformView = new WaveFormView(reportSettings.View.Day);
            waveformView.GetWaveforms(ptd);

            reportSettings.Patient = CoreReportUtilities.MapPatientDemographicsToPatient(patDemographics);
            reportSettings.DeviceData = PatientTherapyDataManagementFacade.MapDeviceDataToDevice(deviceData);
            reportSettings.MinimumComplianceHours = minHoursPerDay;
            reportSettings.UnitOfPressure = unitOfPressure;
            reportSettings.LeakDisplayed = leakDisplayed;
            reportSettings.IsOfficeInternational = IsOfficeInternational(country);
            reportSettings.MaxDisplayDays = maxDetailDays;
            reportSettings.PTD = ptd;
            // The caller's selection dates are stored without clamping.
            reportSettings.SelectionStart = selectionStartDate;
            reportSettings.SelectionEnd = selectionEndDate;
            reportSettings.shouldCombinePsuedoSessions = Boolean.Parse(Config.GetString("shouldCombinePsuedoSessions", "true"));
            return reportSettings;
        }

        /// <summary>
        /// This function returns the Therapy report settings for PTD
        /// </summary>
        /// <param name="softwareVersion"></param>
        /// <param name="ptd">PTD data (parsed)</param>
        /// <param name="view"></param>
        /// <param name="deviceData"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="reportParams"> </param>
        /// <returns></returns>
        private TherapyReportSettings GetTherapyReportSettingsData(string softwareVersion, PatientTherapyDeviceData ptd, PatientSummarizedTherapyDataView view, DeviceData deviceData, DateTime startDate, DateTime endDate, TherapyDataReportParameters reportParams)
        {
            TherapyReportSettings reportSettings = new TherapyReportSettings();

            reportSettings.SoftwareVersion = softwareVersion;
            // The selection dates are stored as given, with no clamping.
            reportSettings.PTD = ptd;
            reportSettings.SelectionStart = startDate;
            reportSettings.SelectionEnd = endDate;
            reportSettings.DeviceData = PatientTherapyDataManagementFacade.MapDeviceDataToDevice(deviceData);
            reportSettings.View = view;

            WaveFormView waveformView = new WaveFormView(reportSettings.View.Day);
            waveformView.GetWaveforms(ptd);

            // Each nullable parameter overrides the settings only when it has a value; unset ones
            // leave the TherapyReportSettings defaults in place.
            if (reportParams.MinimumComplianceHours != null)
            {
                reportSettings.MinimumComplianceHours = (int)reportParams.MinimumComplianceHours.Value;
            }
            if (reportParams.ReportComplianceByBlowerTime != null)
            {
                reportSettings.ReportComplianceByBlowertime = reportParams.ReportComplianceByBlowerTime.Value;
            }
            if (reportParams.IsPatientStuckInAutoIQTrial != null)
            {
                reportSettings.IsPatientStuckInAutoTrial = reportParams.IsPatientStuckInAutoIQTrial.Value;
            }
            if (reportParams.IsOfficeInternational != null)
            {
                reportSettings.IsOfficeInternational = reportParams.IsOfficeInternational.Value;
            }
            // A null MaxDetailDays falls back to MAX_DISPLAY_DAYS_DEFAULT, giving 7.
            reportSettings.MaxDisplayDays = reportParams.MaxDetailDays.HasValue ? reportParams.MaxDetailDays.Value : MAX_DISPLAY_DAYS_DEFAULT;
            reportSettings.LeakDisplayed = reportParams.LeakDisplayed;
            reportSettings.UnitOfPressure = reportParams.UnitOfPressure;
            reportSettings.UnitOfTemperature = reportParams.UnitOfTemperature;
            // The patient is used as given; no mask description, auto-trial lookup or compliance
            // loading runs on this path.
            reportSettings.Patient = reportParams.PatientDemographics;
            reportSettings.SoftwareVersion = softwareVersion;
            reportSettings.shouldCombinePsuedoSessions = Boolean.Parse(Config.GetString("shouldCombinePsuedoSessions", "true"));
            return reportSettings;
        }

        /// <summary>
        /// Reads the patient-level effective settings for the default and patient groups plus the
        /// NHS-number flag, and writes five display and compliance values onto data. Enum-typed
        /// settings are stored as ints and cast, so a number with no named member is kept as is.
        /// </summary>
        private void LoadEntitySettings(TherapyReportSettings data, int patientID)
        {
            var appConfig = AppConfigFacade.Factory();
            var settingDefinitions = EntitySettingDefinitions
                .GetDefinitionsWithAnyOfTheseDescriptors(new[] { EntitySettingDescriptor.DefaultGroup, EntitySettingDescriptor.PatientGroup })
                .ToList();

            // Appended so that the UseNHSNumber read below is part of the requested definitions.
            settingDefinitions.Add(EntitySettingDefinitions.UseNHSNumber);

            // Settings are resolved at patient level for this patient ID.
            var encoreEntitySettings = appConfig.GetEntitySettings(settingDefinitions.AsEnumerable()!, EntityHierarchyLevel.Patient, patientID, false);

            data.MinimumComplianceHours = encoreEntitySettings.GetSettingByDefinition(EntitySettingDefinitions.MinHoursPerDay).GetValue<int>();
            data.LeakDisplayed = (LeakDisplayed)encoreEntitySettings.GetSettingByDefinition(EntitySettingDefinitions.LeakDisplayed).GetValue<int>();
            data.UnitOfPressure = (UnitOfPressure)encoreEntitySettings.GetSettingByDefinition(EntitySettingDefinitions.UnitOfPressure).GetValue<int>();
            data.UnitOfTemperature = (UnitOfTemperature)encoreEntitySettings.GetSettingByDefinition(EntitySettingDefinitions.UnitOfTemperature).GetValue<int>();
            data.UseNHSNumber = encoreEntitySettings.GetSettingByDefinition(EntitySettingDefinitions.UseNHSNumber).GetValue<bool>();
        }

        /// <summary>
        /// A null argument means the thread's identity decides; a missing or non-Encore identity
        /// gives 0. Returns true only for a set country other than the United States. Example: 0
        /// from an anonymous principal gives false, and so does Country.UnitedStates.
        /// </summary>
        private bool IsOfficeInternational(Country? officeCountry = null)
        {
            if (officeCountry == null)
            {
                EncoreIdentity? encIdentity = Thread.CurrentPrincipal.Identity as EncoreIdentity;
                officeCountry = encIdentity?.OfficeCountry ?? 0;
            }
            return officeCountry != Country.UnitedStates && officeCountry != 0;
        }

        /// <summary>
        /// Stores the patient on data after filling in CurrentMaskDescription. This also changes
        /// the Patient object the caller passed in. The auto-trial flag is always queried by ID.
        /// </summary>
        private void LoadPatientData(TherapyReportSettings data, int patientID, Patient patient)
        {
            var patientFacade = PatientFacade.Factory();

            data.IsPatientStuckInAutoTrial = patientFacade.IsPatientStuckInAutoTrial(patientID);
            if (patient == null)
            {
                // no need to try and get it if we have what we passed in (BC does its own lookups)
                var retrieveBO = ReportsManagementFactory.GetObject<IRetrieveInteractionReportData>();
                patient = retrieveBO.GetPatientData(patientID);
            }
            // Overwrites any mask description the caller had set on the patient.
            patient.CurrentMaskDescription = GetCurrentMaskPrescription(patientID);
            data.Patient = patient;
        }

        /// <summary>
        /// Looks up the patient's mask prescription and returns its equipment description, or an
        /// empty string when there is no prescription or it has no equipment.
        /// </summary>
        private string GetCurrentMaskPrescription(int patientID)
        {
            var maskDao = new MaskPrescriptionDataAccess();

            MaskPrescriptionData? currentMaskData = maskDao.LoadByPatientID(patientID);

            if (currentMaskData != null && currentMaskData.Equipment != null)
            {
                return currentMaskData.Equipment.Description;
            }
            return string.Empty;
        }

        /// <summary>
        /// LoadExcludedAndInactiveDays
        /// </summary>
        /// <param name="data">
        /// helper list containing each day to report and unique to the patients inactive and excluded days
        /// </param>
        /// <param name="patientID">
        /// patient id to get inactive days for
        /// </param>
        /// <param name="includeInactiveDays">
        /// this flag controls if we report on the patients inactive days.
        /// </param>
        private void LoadExcludedAndInactiveDays(TherapyReportSettings data, int patientID, bool includeInactiveDays)
        {
            // Both lists are replaced on every call, so earlier contents of data are discarded.
            data.InactiveDays = new List<DateTime>();
            data.ExcludedDays = new List<DateTime>();

            var patientTherapyDataFacade = PatientTherapyDataFacade.Factory();
            var inactiveDays = patientTherapyDataFacade.GetInactiveDaysByPatient(patientID);

            // With inactive days A and B: includeInactiveDays false gives InactiveDays [A, B] and
            // ExcludedDays [A, B]; true gives InactiveDays [DateTime.MinValue] and ExcludedDays
            // [A, B].
            foreach (var inactiveDay in inactiveDays)
            {
              // Only the date part is stored, so any time of day in the source values is dropped.
              if (!includeInactiveDays)
                data.InactiveDays.Add(inactiveDay.Date);
              data.ExcludedDays.Add(inactiveDay.Date);
            }

            // always exclude on compliance calcs
            if (includeInactiveDays)
                data.InactiveDays.Add(DateTime.MinValue);
        }

        /// <summary>
        /// Loads the patient entered compliance data if any.
        /// </summary>
        /// <param name="patientID"></param>
        /// <param name="patient"></param>
        /// <returns></returns>
        private List<PatientEnteredComplianceData> GetPatientReportedCompliance(int patientID, Patient patient)
        {
            // Collects up to three entries: phone-in session, lifetime compliance and latest
            // 90-day compliance, each with times converted to local using the patient's offset. A
            // missing source adds nothing, so the list may be empty but the method never returns
            // null.
            var patientTherapyDataFacade = PatientTherapyDataFacade.Factory();
            List<PatientEnteredComplianceData> patientEnteredComplianceData = new List<PatientEnteredComplianceData>();

            var phoneInData = patientTherapyDataFacade.GetPhoneInData(patientID);
            if (phoneInData != null)
            {
                // Times are converted in place on the returned object before being copied, so that
                // object's fields are left holding local times.
                phoneInData.InteractionTime = Utility.ToLocalTime(phoneInData.InteractionTime, patient.PatientTimeZoneOffset);
                phoneInData.TherapyStartDate = Utility.ToLocalTime(phoneInData.TherapyStartDate, patient.PatientTimeZoneOffset);
                patientEnteredComplianceData.Add(new PatientEnteredComplianceData
                {
                    StartDate = phoneInData.TherapyStartDate,
                    EndDate = phoneInData.InteractionTime,
                    ComplianceType = PatientEnteredComplianceType.PhoneInSession
                });
            }

            var vicData = patientTherapyDataFacade.GetComplianceVICDataByPatient(patientID);
            if (vicData != null)
            {
                // The lifetime entry runs from the device's start date to the interaction time.
                vicData.InteractionTime = Utility.ToLocalTime(vicData.InteractionTime, patient.PatientTimeZoneOffset);
                vicData.StartDateFromDevice = Utility.ToLocalTime(vicData.StartDateFromDevice, patient.PatientTimeZoneOffset);
                patientEnteredComplianceData.Add(new PatientEnteredComplianceData
                {
                    StartDate = vicData.StartDateFromDevice,
                    EndDate = vicData.InteractionTime,
                    ComplianceType = PatientEnteredComplianceType.PatientLifetimeCompliance
                });
            }

            var vicDataLatest90Days = patientTherapyDataFacade.GetComplianceVIC90DataLatestByPatient(patientID);
            if (vicDataLatest90Days != null)
            {
                // The 90-day entry uses its own start and end. The interaction time is converted
                // as well but is not copied into the entry.
                vicDataLatest90Days.InteractionTime = Utility.ToLocalTime(vicDataLatest90Days.InteractionTime, patient.PatientTimeZoneOffset);
                vicDataLatest90Days.StartDate = Utility.ToLocalTime(vicDataLatest90Days.StartDate, patient.PatientTimeZoneOffset);
                vicDataLatest90Days.EndDate = Utility.ToLocalTime(vicDataLatest90Days.EndDate, patient.PatientTimeZoneOffset);
                patientEnteredComplianceData.Add(new PatientEnteredComplianceData
                {
                    StartDate = vicDataLatest90Days.StartDate,
                    EndDate = vicDataLatest90Days.EndDate,
                    ComplianceType = PatientEnteredComplianceType.PatientLifetimeCompliance90Day
                });
            }

            return patientEnteredComplianceData;
        }

        /// <summary>
        /// This function returns the device
        /// </summary>
        /// <param name="patientID">patient id to get from</param>
        /// <param name="patient">patient whose time zone and start of day are used</param>
        /// <param name="selectionStartDate">selection start date</param>
        /// <param name="selectionEndDate">selection end date</param>
        /// <returns>  device </returns>
        private DeviceInfo GetDeviceTypeAndModel(int patientID, Patient patient, DateTime selectionStartDate, DateTime selectionEndDate)
        {
            // The window runs from the start-of-day hour on the selection start day to that hour
            // on the day after the selection end, both converted from patient time to UTC.
            // Example: a three-day selection with StartOfDayHour 12 covers noon of the first day
            // to noon of the day after the third.
            DateTime startTime = Utility.ToUTCTime(selectionStartDate, patient.PatientTimeZoneOffset);
            var dateBegin = startTime.AddHours(patient.StartOfDayHour);

            var dateEnd = Utility.ToUTCTime((selectionEndDate.AddDays(1)), patient.PatientTimeZoneOffset).AddHours(patient.StartOfDayHour);

            var deviceDAO = (ITherapyDeviceDataAccess)DIContext.GetObject("TherapyDeviceDataAccess");
            // The device data access is resolved from the DI container by name; its result is used
            // without a check, so a device record is expected in the window.
            var deviceData = deviceDAO.GetLastDeviceModel(patientID, dateBegin, dateEnd);

            return new DeviceInfo()
            {
                DeviceName = deviceData.Description,
                DeviceModel = deviceData.Model,
                DeviceSerialNumber = deviceData.SerialNumber,
                DeviceFirmwareVersion = deviceData.DeviceFirmwareVersion
            };
        }

        /// <summary>
        /// This function returns the End Points of the therapy data downloads
        /// Return values are in UTC
        /// </summary>
        /// <param name="interactionId">interaction Id</param>
        /// <returns>First value is the start time, second value is end time, and third value is 
        ///          whether or not the data has changed.  If passed interaction Id isn't valid 
        ///          it returns start = endtime = current time and datachanged = false</returns>
        public Tuple<DateTime, DateTime, bool> GetDownloadEndpointsByInteractionId(int interactionId)
        {
            // Creates a new BC instance on each call and returns its tuple unchanged.
            var retrieveBC = new BC.RetrieveTherapyReportDataBC();
            return retrieveBC.GetDownloadEndpointsByInteractionId(interactionId);
        }

        /// <summary>
        /// Return the report template based on the report type and whether or not to include the histogram
        /// and pareto charts
        /// </summary>
        /// <param name="reportType"></param>
        /// <returns></returns>
        public int GetTemplateIDNumber(int patientID, TherapyDataReportType reportType)
        {
            // The histogram setting affects only Detail and TrendPlus. Trend always maps to the
            // plain trend template, and any other report type maps to SystemNoReport. Example:
            // Detail with histograms enabled returns the number of
            // SystemDetailedReportWithHistogram.
            bool includeHistogramAndPareto = GetIncludeHistogramAndPareto(patientID);

            TemplateTypes templateType;

            switch (reportType)
            {
                case TherapyDataReportType.Detail:
                    templateType = includeHistogramAndPareto ? TemplateTypes.SystemDetailedReportWithHistogram : TemplateTypes.SystemDetailedReport;
                    break;
                case TherapyDataReportType.Trend:
                    templateType = TemplateTypes.SystemTrendReport;
                    break;
                case TherapyDataReportType.TrendPlus:
                    templateType = includeHistogramAndPareto ? TemplateTypes.SystemTrendPlusReportWithHistogram : TemplateTypes.SystemTrendPlusReport;
                    break;
                default:
                    templateType = TemplateTypes.SystemNoReport;
                    break;
            }

            return (int)templateType;
        }

        private bool GetIncludeHistogramAndPareto(int patientID)
        {
            // Reads the patient's effective EnableHistogramTable setting at patient level.
            var encoreEntitySettings = EncoreEntityFacade.GetEntitySettings(new Encore.DataContainers.Entity.EntitySettingDefinition.SettingDefinition[] { EntitySettingDefinitions.EnableHistogramTable, EntitySettingDefinitions.PostDownloadAction }, EntityHierarchyLevel.Patient, patientID, false);
            bool includeHistogramAndPareto = encoreEntitySettings.GetSettingByDefinition(EntitySettingDefinitions.EnableHistogramTable).GetValue<bool>();

            return includeHistogramAndPareto;
        }

        /// <summary>
        /// Check report type and source span of data in order to determine whether to report "vent" data or normal PAP
        /// </summary>
        /// <param name="templateID"></param>
        /// <param name="spans"></param>
        /// <returns></returns>
        public int HandleVentTemplates(int templateID, SortedList<DateTime, DataModeSourceSpan> spans)
        {
            // Only the plain detailed and trend template IDs can become a vent template, and only
            // when at least one span exists; every other case returns templateID unchanged.
            if ((templateID == DETAIL_TEMPLATE_ID || templateID == TREND_TEMPLATE_ID) && spans.Count > 0)
            {
                // check "current" pstd (where mask change is guaranteed to be) for ventmode
                if (UseVentTemplate(spans[spans.Keys[spans.Keys.Count - 1]]))
                {
                    // Vent templates are looked up by raw name among the current user's templates.
                    // First throws InvalidOperationException if no template with that name is
                    // present.
                    IReportTemplateManagement manager = ReportTemplateManagementFactory.GetObject<IReportTemplateManagement>();
                    var reportTemplates = manager.GetCurrentUserTemplates();

                    // selected the vent template if user picked either detail or trend
                    switch (templateID)
                    {
                        case DETAIL_TEMPLATE_ID:
                            // Example: DETAIL_TEMPLATE_ID with a vent-mode last span becomes the
                            // TemplateID of SystemVentDetailedReport.
                            templateID = (int)reportTemplates.Where(template => template.RawTemplateName == "SystemVentDetailedReport").First().TemplateID;
                            break;
                        case TREND_TEMPLATE_ID:
                            templateID = (int)reportTemplates.Where(template => template.RawTemplateName == "SystemVentTrendReport").First().TemplateID!;
                            break;
                    }
                }
            }
            return templateID;
        }

        /// <summary>
        /// This function returns true if the given source span represents a vent-based therapy mode
        /// </summary>
        /// <param name="sourceSpan"></param>
        /// <returns></returns>
        private bool UseVentTemplate(DataModeSourceSpan sourceSpan)
        {
            // if vent mode, always use ventilator template
            if (TherapyModeUtilities.IsVentBiLevelMode(sourceSpan.TherapyMode))
                return true;
            
            // if cpap (IVAPS) or AVAPS data source, use ventilator template
            if (TherapyModeUtilities.IsCPAPMode(sourceSpan.TherapyMode, sourceSpan.ModeVariant))
            {
                // CPAP-mode spans switch to the vent template only for these five data sources;
                // any other source falls through to false.
                switch (sourceSpan.DeviceDataSource)
                {
                    case DeviceDataSource.C20SystemLogFile:
                    case DeviceDataSource.C20FlowLimitSysLog:
                    case DeviceDataSource.C20AVAPSSysLog:
                    case DeviceDataSource.C50SystemEventOneSeg:
                    case DeviceDataSource.C50SystemEventTwoSeg:
                        return true;
                }
            }

            // Every other mode or source keeps the standard template.
            return false;
        }
    }
}
