using System;
using System.Collections.Generic;
using System.Data;
using Encore.DataContainers.AppConfig;
using Encore.DataContainers.Entity;
using Encore.DataContainers.Insurance;
using Encore.DataContainers.People;
using Encore.SqlServer.Contract;
using Encore.Utilities;
using SettingDefinition = Encore.DataContainers.Entity.EntitySettingDefinition.SettingDefinition;

namespace Encore.BL.Facades
{
    /// <summary>
    /// Entity settings, insurance providers and physicians.
    /// </summary>
    public class AppConfigFacade : DALBase
    {
        public static AppConfigFacade Factory()
        {
            return new AppConfigFacade();
        }

        /// <summary>
        /// Each definition asked for, with the value stored for the entity at that level, else
        /// the definition's default.
        /// </summary>
        public EntitySettings GetEntitySettings(IEnumerable<SettingDefinition> definitions, EntityHierarchyLevel level, int entityId, bool useCache = true)
        {
            var stored = new Dictionary<int, object>();
            using (ISqlCommandWrapper command = DBEncore.CreateCommand("GetEntitySettingValues"))
            {
                command.AddInParameter("@EntityHierarchyLevelID", SqlDbType.TinyInt, level);
                command.AddInParameter("@EntityID", SqlDbType.Int, entityId);
                using (IDataReader reader = DBEncore.GetDataReader(command))
                {
                    while (reader.Read())
                    {
                        stored[Utility.GetSafeInt(reader["EntitySettingDefinitionID"])] = Utility.GetSafeString(reader["SettingValue"]);
                    }
                }
            }

            var settings = new EntitySettings();
            foreach (SettingDefinition definition in definitions)
            {
                object value;
                settings.Add(new EntitySetting(definition, stored.TryGetValue(definition.Id, out value) ? value : definition.DefaultValue));
            }
            return settings;
        }

        public InsurancePlan GetInsuranceProvider(int providerId)
        {
            throw new NotImplementedException();
        }

        public Physician GetPhysician(int personId)
        {
            throw new NotImplementedException();
        }
    }
}
