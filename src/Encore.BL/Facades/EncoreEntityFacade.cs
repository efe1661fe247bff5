using System.Collections.Generic;
using Encore.DataContainers.AppConfig;
using Encore.DataContainers.Entity;
using SettingDefinition = Encore.DataContainers.Entity.EntitySettingDefinition.SettingDefinition;

namespace Encore.BL.Facades
{
    /// <summary>
    /// Entity settings, as AppConfigFacade reads them.
    /// </summary>
    public static class EncoreEntityFacade
    {
        /// <summary>
        /// The entity's settings for the definitions, as AppConfigFacade reads them.
        /// </summary>
        public static EntitySettings GetEntitySettings(IEnumerable<SettingDefinition> definitions, EntityHierarchyLevel level, int entityId, bool useCache)
        {
            return AppConfigFacade.Factory().GetEntitySettings(definitions, level, entityId, useCache);
        }
    }
}
