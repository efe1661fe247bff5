using System.Collections.Generic;
using System.Linq;
using SettingDefinition = Encore.DataContainers.Entity.EntitySettingDefinition.SettingDefinition;

namespace Encore.DataContainers.AppConfig
{
    /// <summary>
    /// The settings asked for, for one entity.
    /// </summary>
    public class EntitySettings : List<EntitySetting>
    {
        /// <summary>
        /// A definition that was not asked for throws.
        /// </summary>
        public EntitySetting GetSettingByDefinition(SettingDefinition definition)
        {
            return this.Single(s => s.Definition == definition);
        }
    }
}
