using System;
using System.Collections.Generic;
using Encore.ReportTemplateManagement.Contract.Interfaces;

namespace Encore.ReportTemplateManagement.Contract.Factories
{
    /// <summary>
    /// Hands out the class implementing a report template contract.
    /// </summary>
    public static class ReportTemplateManagementFactory
    {
        private static readonly Dictionary<Type, Func<object>> _objects = new Dictionary<Type, Func<object>>
        {
            { typeof(IReportTemplateManagement), () => new ReportTemplateManager() },
        };

        /// <summary>
        /// A new instance of the class implementing T.
        /// </summary>
        public static T GetObject<T>()
        {
            return (T)_objects[typeof(T)]();
        }
    }
}
