/*
 * Loads a device prescription by interaction, by patient, or by patient and date. Each public
 * method only builds its procedure call and hands it to Load, which reads a result of two tables.
 * The first table's first row becomes the prescription, and the rows of the second table become
 * one set of settings keyed by name. A result with no tables or no rows gives null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Encore.DAL.Interface.Prescription;
using Encore.DataContainers.Prescription;
using Encore.SqlServer.Contract;
using Encore.Utilities;

namespace Encore.DAL.SQLServer.Prescription
{
    /// <summary>
    /// Device prescriptions with their settings, from the database.
    /// </summary>
    public class DeviceRxDataAccess : DALBase, IDeviceRxDataAccess
    {
        /// <summary>
        /// The prescription tagged with the interaction, or null.
        /// </summary>
        public DeviceRxData LoadByInteractionID(int interactionId)
        {
            // The command is disposed only after Load returns, and by then Load has read the whole
            // result into a data set.
            using (ISqlCommandWrapper command = DBEncore.CreateCommand("GetDeviceRxByInteractionID"))
            {
                command.AddInParameter("@InteractionID", SqlDbType.Int, interactionId);
                return Load(command);
            }
        }

        /// <summary>
        /// The patient's latest prescription, or null.
        /// </summary>
        public DeviceRxData LoadByPatientID(int patientId)
        {
            using (ISqlCommandWrapper command = DBEncore.CreateCommand("GetDeviceRxByPatientID"))
            {
                command.AddInParameter("@PatientID", SqlDbType.Int, patientId);
                return Load(command);
            }
        }

        /// <summary>
        /// The patient's prescription in force at the UTC date, or null.
        /// </summary>
        public DeviceRxData LoadDevicePrescriptionSettingsByDate(DateTime date, int patientId)
        {
            using (ISqlCommandWrapper command = DBEncore.CreateCommand("GetDeviceRxByDate"))
            {
                command.AddInParameter("@PatientID", SqlDbType.Int, patientId);
                // The date is sent as SqlDbType.DateTime, so it must fall within SQL Server's
                // datetime range, which starts in 1753.
                command.AddInParameter("@RxDate", SqlDbType.DateTime, date);
                return Load(command);
            }
        }

        /// <summary>
        /// Reads the prescription row and its settings (one settings set, left out when empty).
        /// </summary>
        private DeviceRxData Load(ISqlCommandWrapper command)
        {
            using (DataSet dataSet = DBEncore.GetDataSet(command))
            {
                // No table or no row means no prescription, so the caller gets null rather than an
                // empty object.
                if (dataSet.Tables.Count == 0 || dataSet.Tables[0].Rows.Count == 0)
                {
                    return null;
                }

                // Only the first row counts, and any later rows in the first table are ignored.
                DataRow row = dataSet.Tables[0].Rows[0];
                // The integer ids are cast straight to the enums, so an id that has no enum member
                // still yields a value of that enum type without an error.
                var deviceRx = new DeviceRxData
                {
                    Device = Utility.GetSafeString(row["Device"]),
                    ModelNumber = Utility.GetSafeString(row["ModelNumber"]),
                    CircuitType = Utility.GetSafeString(row["CircuitType"]),
                    InteractionTime = Utility.GetSafeDateTime(row["InteractionTime"]),
                    CreatedByPersonID = Utility.GetSafeInt(row["CreatedBy"]),
                    PrescribedByPersonID = Utility.GetSafeInt(row["PrescribedBy"]),
                    PrescriptionType = (PrescriptionTypes)Utility.GetSafeInt(row["PrescriptionTypeID"]),
                    RxState = (RxState)Utility.GetSafeInt(row["RxStateID"]),
                };

                var settings = new Dictionary<string, DeviceRxSetting>();
                // Each settings row adds one entry, keyed by its SettingName.
                foreach (DataRow settingRow in dataSet.Tables[1].Rows)
                {
                    object value = settingRow["SettingValue"];
                    // A database null becomes a null CurrentValue rather than DBNull, so callers
                    // can test for null. If a setting name appears twice, Dictionary.Add throws.
                    settings.Add(Utility.GetSafeString(settingRow["SettingName"]), new DeviceRxSetting { CurrentValue = value is DBNull ? null : value });
                }

                // For example, a prescription with zero settings rows returns with
                // DeviceRxSettings untouched. One with three settings rows adds a single set of
                // three entries.
                if (settings.Count > 0)
                {
                    deviceRx.DeviceRxSettings.Add(settings);
                }

                return deviceRx;
            }
        }
    }
}
