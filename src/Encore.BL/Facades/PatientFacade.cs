/*
 * Reads a patient's details, time zone offset and auto-trial flag through stored procedures.
 * GetPatientDetail expects a DataSet whose first table holds the patient row and whose second
 * holds the insurance policies. It maps both tables, using GetPhysicianPerson to build the PCP and
 * the sleep doctor from prefixed columns of the patient row. The time zone and auto-trial reads
 * each take a single scalar value.
 */
using System;
using System.Data;
using Encore.DataContainers;
using Encore.DataContainers.Insurance;
using Encore.DataContainers.People;
using Encore.SqlServer.Contract;
using Encore.Utilities;

namespace Encore.BL.Facades
{
    /// <summary>
    /// Patient details, time zone and auto-trial state.
    /// </summary>
    public class PatientFacade : DALBase
    {
        /// <summary>
        /// A new PatientFacade.
        /// </summary>
        public static PatientFacade Factory()
        {
            return new PatientFacade();
        }

        /// <summary>
        /// The patient with their policies, physicians, clinician and sleep lab. A policy or
        /// physician the patient lacks is null; the clinician and sleep lab are always there.
        /// </summary>
        public Patient GetPatientDetail(int patientId, string userName)
        {
            using (ISqlCommandWrapper command = DBEncore.CreateCommand("GetPatientDetail"))
            {
                command.AddInParameter("@PatientID", SqlDbType.Int, patientId);
                using (DataSet dataSet = DBEncore.GetDataSet(command))
                {
                    // Only the first row of the first table is read. If that table has no rows,
                    // Rows[0] throws IndexOutOfRangeException.
                    DataRow row = dataSet.Tables[0].Rows[0];
                    // Gender, marital status and preferred contact method are plain casts from
                    // ints, so a number with no named member still becomes a value of that enum.
                    var patient = new Patient
                    {
                        Pcp = GetPhysicianPerson(row, "PCPID", "PCP"),
                        SleepDoc = GetPhysicianPerson(row, "SleepDrID", "SleepDr"),
                        PrimaryClinician = new Clinician
                        {
                            AssociatedPerson = new Person
                            {
                                Id = Utility.GetSafeInt(row["ClinicianID"]),
                                FirstName = Utility.GetSafeString(row["ClinicianFirstName"]),
                                LastName = Utility.GetSafeString(row["ClinicianLastName"]),
                                Title = Utility.GetSafeString(row["ClinicianTitle"]),
                            }
                        },
                        SleepLab = new NamedEntity { Name = Utility.GetSafeString(row["SleepLabName"]) },
                        BestTimeToContact = Utility.GetSafeString(row["BestTimeToContact"]),
                        Gender = (Gender)Utility.GetSafeInt(row["GenderID"]),
                        MaritalStatus = (MaritalStatusType)Utility.GetSafeInt(row["MaritalStatusID"]),
                        PreferredContactMethod = (ContactMethodTypes)Utility.GetSafeInt(row["PreferredContactMethodID"]),
                    };

                    foreach (DataRow policyRow in dataSet.Tables[1].Rows)
                    {
                        // The plan is given only its provider id here. Its other fields keep the
                        // values InsurancePlan starts with.
                        var policy = new InsurancePolicy
                        {
                            InsurancePlan = new InsurancePlan { ProviderId = Utility.GetSafeInt(policyRow["ProviderID"]) },
                            GroupId = Utility.GetSafeString(policyRow["GroupID"]),
                            HolderName = Utility.GetSafeString(policyRow["HolderName"]),
                            PolicyId = Utility.GetSafeString(policyRow["PolicyID"]),
                            RelationshipToHolder = Utility.GetSafeString(policyRow["RelationshipToHolder"]),
                        };

                        // PolicyOrder 1 fills FirstPolicy, and every other value, such as 0 or 3,
                        // fills SecondPolicy. If several rows land in the same slot, the last one
                        // read wins. With no policy rows, neither property is assigned here.
                        if (Utility.GetSafeInt(policyRow["PolicyOrder"]) == 1)
                        {
                            patient.FirstPolicy = policy;
                        }
                        else
                        {
                            patient.SecondPolicy = policy;
                        }
                    }

                    return patient;
                }
            }
        }

        /// <summary>
        /// The time zone the patient lives in.
        /// </summary>
        public EncoreTimeZone GetPatientTimeZone(int patientId)
        {
            using (ISqlCommandWrapper command = DBEncore.CreateCommand("GetPatientTimeZone"))
            {
                command.AddInParameter("@PatientID", SqlDbType.Int, patientId);
                // The scalar is converted by GetSafeDouble, and the offset is the only field of
                // the returned time zone that gets set.
                return new EncoreTimeZone { TimeZoneOffset = Utility.GetSafeDouble(DBEncore.ExecuteScalar(command)) };
            }
        }

        /// <summary>
        /// Whether the patient's device is stuck in its automatic trial.
        /// </summary>
        public bool IsPatientStuckInAutoTrial(int patientId)
        {
            using (ISqlCommandWrapper command = DBEncore.CreateCommand("IsPatientStuckInAutoTrial"))
            {
                command.AddInParameter("@PatientID", SqlDbType.Int, patientId);
                // The procedure's single scalar is turned into the result by GetSafeBoolean.
                return Utility.GetSafeBoolean(DBEncore.ExecuteScalar(command));
            }
        }

        /// <summary>
        /// The physician whose id and name columns start with the prefix, null when none is set.
        /// </summary>
        private static Physician GetPhysicianPerson(DataRow row, string idColumn, string prefix)
        {
            // The prefix names the other columns. For example, with "SleepDr" the columns read are
            // SleepDrFirstName, SleepDrLastName and SleepDrTitle.
            int personId = Utility.GetSafeInt(row[idColumn]);
            // An id of 0 means no physician. PCPID 0 gives a null Pcp without reading any PCP name
            // columns, while PCPID 42 builds a physician whose person has id 42.
            if (personId == 0)
            {
                return null;
            }

            return new Physician
            {
                AssociatedPerson = new Person
                {
                    Id = personId,
                    FirstName = Utility.GetSafeString(row[prefix + "FirstName"]),
                    LastName = Utility.GetSafeString(row[prefix + "LastName"]),
                    Title = Utility.GetSafeString(row[prefix + "Title"]),
                }
            };
        }
    }
}
