/*
 * Maps each reports contract interface to a builder of its worker, and GetObject looks up the
 * requested type and returns a newly built worker cast to it.
 */
using System;
using System.Collections.Generic;
using Encore.ReportsManagement.BW;
using Encore.ReportsManagement.Contract.Interfaces;

namespace Encore.ReportsManagement.Contract.Factories
{
    /// <summary>
    /// Hands out the worker implementing a reports contract.
    /// </summary>
    public static class ReportsManagementFactory
    {
        /// <summary>
        /// Each lambda runs on every request, so callers never share a worker; only these three
        /// contract types can be requested.
        /// </summary>
        private static readonly Dictionary<Type, Func<object>> _workers = new Dictionary<Type, Func<object>>
        {
            { typeof(IRetrieveInteractionReportData), () => new RetrieveInteractionReportDataBW() },
            { typeof(IRetrieveBusinessReportData), () => new RetrieveBusinessReportsDataBW() },
            { typeof(IRetrieveTherapyReportData), () => new RetrieveTherapyReportDataBW() },
        };

        /// <summary>
        /// A new worker implementing T.
        /// </summary>
        public static T GetObject<T>()
        {
            // A type not registered above makes the dictionary indexer throw KeyNotFoundException.
            return (T)_workers[typeof(T)]();
        }
    }
}
