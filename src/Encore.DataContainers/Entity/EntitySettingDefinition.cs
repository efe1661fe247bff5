using System.Collections.Generic;

namespace Encore.DataContainers.Entity
{
    /// <summary>
    /// Holds the type of a setting definition.
    /// </summary>
    public static class EntitySettingDefinition
    {
        /// <summary>
        /// A setting: its database id, its default value and its descriptors.
        /// </summary>
        public class SettingDefinition
        {
            /// <summary>
            /// A setting with its id, default value and descriptors.
            /// </summary>
            public SettingDefinition(short id, object defaultValue, params EntitySettingDescriptor[] descriptors)
            {
                Id = id;
                DefaultValue = defaultValue;
                Descriptors = descriptors;
            }

            public short Id { get; private set; }
            public object DefaultValue { get; private set; }
            public IList<EntitySettingDescriptor> Descriptors { get; private set; }
        }
    }
}
