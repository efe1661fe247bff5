/*
 * Reads configuration records from the database: entity setting values merged over their
 * definitions' defaults, an insurance provider's plan and contacts, and a physician with their
 * person, address, contacts and practice. Each public read creates a stored-procedure command,
 * binds the ids and maps the reader's columns through Utility's GetSafe helpers. ReadAddress is
 * shared by the provider and physician reads and, being internal, can be used by other classes in
 * the assembly. Commands and readers sit in using blocks, so they are disposed on every return
 * path, including the early null returns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Encore.DataContainers;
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
        /// <summary>
        /// A new AppConfigFacade.
        /// </summary>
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
            // Keyed by definition id. The indexer assigns rather than adds, so if the procedure
            // returns two rows for one id, the later row overwrites the earlier one instead of
            // throwing.
            var stored = new Dictionary<int, object>();
            using (ISqlCommandWrapper command = DBEncore.CreateCommand("GetEntitySettingValues"))
            {
                // The level enum is bound as a TinyInt, so its numeric value is what the procedure
                // receives.
                command.AddInParameter("@EntityHierarchyLevelID", SqlDbType.TinyInt, level);
                command.AddInParameter("@EntityID", SqlDbType.Int, entityId);
                using (IDataReader reader = DBEncore.GetDataReader(command))
                {
                    while (reader.Read())
                    {
                        // Values are stored as the strings GetSafeString returns. A stored value
                        // therefore reaches EntitySetting as a string, while a default keeps
                        // whatever type DefaultValue has.
                        stored[Utility.GetSafeInt(reader["EntitySettingDefinitionID"])] = Utility.GetSafeString(reader["SettingValue"]);
                    }
                }
            }

            // The result has one setting per definition, in the order of definitions. Stored
            // values with no matching definition are dropped, and an empty definitions sequence
            // gives an empty collection.
            var settings = new EntitySettings();
            foreach (SettingDefinition definition in definitions)
            {
                object value;
                // For example, if definition 5 has a stored row with "30", its setting holds "30".
                // Definition 6 with no stored row gets its own DefaultValue.
                settings.Add(new EntitySetting(definition, stored.TryGetValue(definition.Id, out value) ? value : definition.DefaultValue));
            }
            return settings;
        }

        /// <summary>
        /// The insurance provider's plan with its contact, or null for an unknown provider.
        /// </summary>
        public InsurancePlan GetInsuranceProvider(int providerId)
        {
            using (ISqlCommandWrapper command = DBEncore.CreateCommand("GetInsuranceProvider"))
            {
                command.AddInParameter("@ProviderID", SqlDbType.Int, providerId);
                using (IDataReader reader = DBEncore.GetDataReader(command))
                {
                    // Only the first row is mapped. Any further rows the procedure returns are
                    // ignored.
                    if (!reader.Read())
                    {
                        return null;
                    }

                    // ContactMethods always gets three entries, Work, Fax and Email, in that
                    // order, even when a column is empty. Their values are whatever GetSafeString
                    // makes of each column.
                    return new InsurancePlan
                    {
                        ProviderId = Utility.GetSafeInt(reader["ProviderID"]),
                        ProviderName = Utility.GetSafeString(reader["ProviderName"]),
                        Name = Utility.GetSafeString(reader["PlanName"]),
                        ContactName = Utility.GetSafeString(reader["ContactName"]),
                        Address = ReadAddress(reader),
                        ContactMethods = new ContactMethodsData
                        {
                            new ContactMethodData { ContactMethodType = ContactMethodTypes.Work, ContactMethodValue = Utility.GetSafeString(reader["Phone"]) },
                            new ContactMethodData { ContactMethodType = ContactMethodTypes.Fax, ContactMethodValue = Utility.GetSafeString(reader["Fax"]) },
                            new ContactMethodData { ContactMethodType = ContactMethodTypes.Email, ContactMethodValue = Utility.GetSafeString(reader["Email"]) },
                        },
                    };
                }
            }
        }

        /// <summary>
        /// The physician who is the person, with their address, contact methods and practice, or
        /// null for an unknown person.
        /// </summary>
        public Physician GetPhysician(int personId)
        {
            using (ISqlCommandWrapper command = DBEncore.CreateCommand("GetPhysician"))
            {
                command.AddInParameter("@PersonID", SqlDbType.Int, personId);
                using (IDataReader reader = DBEncore.GetDataReader(command))
                {
                    // As with providers, no row means null, and only the first row is used.
                    if (!reader.Read())
                    {
                        return null;
                    }

                    // The person gets four contact entries, House, Work, Fax and Email, in that
                    // order. GroupPractice is a NamedEntity that carries only a name.
                    return new Physician
                    {
                        AssociatedPerson = new Person
                        {
                            Id = Utility.GetSafeInt(reader["PersonID"]),
                            FirstName = Utility.GetSafeString(reader["FirstName"]),
                            LastName = Utility.GetSafeString(reader["LastName"]),
                            Title = Utility.GetSafeString(reader["Title"]),
                            Address = ReadAddress(reader),
                            ContactMethods = new ContactMethodsData
                            {
                                new ContactMethodData { ContactMethodType = ContactMethodTypes.House, ContactMethodValue = Utility.GetSafeString(reader["HomePhone"]) },
                                new ContactMethodData { ContactMethodType = ContactMethodTypes.Work, ContactMethodValue = Utility.GetSafeString(reader["WorkPhone"]) },
                                new ContactMethodData { ContactMethodType = ContactMethodTypes.Fax, ContactMethodValue = Utility.GetSafeString(reader["Fax"]) },
                                new ContactMethodData { ContactMethodType = ContactMethodTypes.Email, ContactMethodValue = Utility.GetSafeString(reader["Email"]) },
                            },
                        },
                        GroupPractice = new NamedEntity { Name = Utility.GetSafeString(reader["GroupPractice"]) },
                        HospitalAffiliation = Utility.GetSafeString(reader["HospitalAffiliation"]),
                        PhysicianSpecialityDesc = Utility.GetSafeString(reader["SpecialityDesc"]),
                        UniquePhysicianId = Utility.GetSafeString(reader["UniquePhysicianID"]),
                    };
                }
            }
        }

        /// <summary>
        /// The address in the row's Address1 .. Country columns.
        /// </summary>
        internal static AddressData ReadAddress(IDataReader reader)
        {
            // The caller must already have called Read and have the reader positioned on a row
            // that has all six address columns. The reader is only indexed here and is not
            // advanced.
            return new AddressData
            {
                Street1 = Utility.GetSafeString(reader["Address1"]),
                Street2 = Utility.GetSafeString(reader["Address2"]),
                City = Utility.GetSafeString(reader["City"]),
                State = Utility.GetSafeString(reader["State"]),
                PostalCode = Utility.GetSafeString(reader["PostalCode"]),
                Country = Utility.GetSafeString(reader["Country"]),
            };
        }
    }
}
