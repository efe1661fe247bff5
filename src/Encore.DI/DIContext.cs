using System;
using System.Collections.Generic;
using Encore.DAL.SQLServer;
using Encore.DAL.SQLServer.Prescription;
using Encore.ReportsManagement.SqlDA;
using Obtedex.HL7.HL7Encore.DAL.SQLServer;

namespace Encore.DI
{
    /// <summary>
    /// Hands out a new data access object for each name asked for.
    /// </summary>
    public static class DIContext
    {
        private static readonly Dictionary<string, Func<object>> _objects = new Dictionary<string, Func<object>>
        {
            { "ReportsManagementDA", () => new ReportsManagementDA() },
            { "TherapyDataAccess", () => new TherapyDataAccess() },
            { "OfficeDataAccess", () => new OfficeDataAccess() },
            { "DeviceRxDataAccess", () => new DeviceRxDataAccess() },
            { "PatientTherapyDataDataAccess", () => new PatientTherapyDataDataAccess() },
            { "TherapyDeviceDataAccess", () => new TherapyDeviceDataAccess() },
            { "HL7DataAccess", () => new HL7DataAccess() },
        };

        /// <summary>
        /// A new data access object of the name.
        /// </summary>
        public static object GetObject(string name)
        {
            return _objects[name]();
        }
    }
}
