using System;
using System.Collections.Generic;

namespace Encore.PatientDeviceMessage.Contract
{
    /// <summary>
    /// Hands out the class implementing a patient message contract.
    /// </summary>
    public static class PatientDeviceMessageFactory
    {
        private static readonly Dictionary<Type, Func<object>> _objects = new Dictionary<Type, Func<object>>
        {
            { typeof(IRetrievePatientMessages), () => new RetrievePatientMessages() },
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
