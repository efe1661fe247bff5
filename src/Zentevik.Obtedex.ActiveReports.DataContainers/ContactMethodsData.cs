using System.Collections.Generic;

namespace Zentevik.Obtedex.ActiveReports.DataContainers
{
    /// <summary>
    /// One value per contact kind.
    /// </summary>
    public class ContactMethodsData
    {
        private readonly Dictionary<ContactMethodType, string> _values = new Dictionary<ContactMethodType, string>();

        /// <summary>
        /// Sets the value of the contact kind.
        /// </summary>
        public void SetValue(ContactMethodType type, string value)
        {
            _values[type] = value;
        }

        /// <summary>
        /// A kind never set gives null.
        /// </summary>
        public string GetValue(ContactMethodType type)
        {
            string value;
            return _values.TryGetValue(type, out value) ? value : null;
        }
    }
}
