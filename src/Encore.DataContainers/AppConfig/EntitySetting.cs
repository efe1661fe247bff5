using System;
using System.Globalization;
using SettingDefinition = Encore.DataContainers.Entity.EntitySettingDefinition.SettingDefinition;

namespace Encore.DataContainers.AppConfig
{
    /// <summary>
    /// The value of one setting for one entity: the stored value, else the definition's default.
    /// </summary>
    public class EntitySetting
    {
        /// <summary>
        /// The setting of the definition with the value.
        /// </summary>
        public EntitySetting(SettingDefinition definition, object value)
        {
            Definition = definition;
            Value = value;
        }

        public SettingDefinition Definition { get; private set; }
        public object Value { get; private set; }

        /// <summary>
        /// Stored values are text; "1" and "0" read as booleans too.
        /// </summary>
        public T GetValue<T>()
        {
            if (typeof(T) == typeof(bool) && Value is string text && int.TryParse(text, out int number))
            {
                return (T)(object)(number != 0);
            }
            return (T)Convert.ChangeType(Value, typeof(T), CultureInfo.InvariantCulture);
        }
    }
}
