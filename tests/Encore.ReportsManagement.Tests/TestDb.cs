/*
 * Writes test rows straight into the MySQL database and sets the signed-in user for the current
 * thread. Each Add method takes an id from NewId, inserts one row through Exec and returns that
 * id, so callers can chain ids into later rows. AddPatient reuses a new Person id as the
 * PatientID. SignIn creates an office and a person and binds an EncoreIdentity for them to
 * Thread.CurrentPrincipal. Exec opens and disposes its own connection for every statement.
 */
using System;
using System.Security.Principal;
using System.Threading;
using Encore.DataContainers;
using Encore.DataContainers.Security;
using Encore.SqlServer.Contract;
using MySqlConnector;

namespace Encore.ReportsManagement.Tests
{
    /// <summary>
    /// Rows for the tests, written straight to the database, and the signed-in user.
    /// </summary>
    internal static class TestDb
    {
        /// <summary>
        /// The seed is a random multiple of 1000 from 1000 up to 199,999,000, so separate runs
        /// start in different id ranges. If Next returns 42, the seed is 42000 and the first id is
        /// 42001.
        /// </summary>
        private static int _lastId = new Random().Next(1, 200000) * 1000;

        /// <summary>
        /// An id no other test uses.
        /// </summary>
        public static int NewId()
        {
            // Interlocked keeps ids unique across parallel test threads. One counter feeds every
            // table, so ids never repeat between tables either.
            return Interlocked.Increment(ref _lastId);
        }

        /// <summary>
        /// Runs SQL with the arguments bound as @p0, @p1, ...
        /// </summary>
        public static void Exec(string sql, params object[] args)
        {
            using (var connection = new MySqlConnection(EncoreDatabase.ConnectionString))
            using (var command = new MySqlCommand(sql, connection))
            {
                for (int i = 0; i < args.Length; i++)
                {
                    // A null argument is bound as DBNull.Value so the column receives SQL NULL.
                    command.Parameters.AddWithValue("@p" + i, args[i] ?? DBNull.Value);
                }
                connection.Open();
                command.ExecuteNonQuery();
            }
        }

        public static int AddPerson(string firstName, string lastName, string title = null)
        {
            int id = NewId();
            Exec("INSERT INTO Person (PersonID, FirstName, LastName, Title) VALUES (@p0, @p1, @p2, @p3)", id, firstName, lastName, title);
            return id;
        }

        public static int AddOffice(int companyId, string name)
        {
            int id = NewId();
            Exec("INSERT INTO Office (OfficeID, CompanyID, Name) VALUES (@p0, @p1, @p2)", id, companyId, name);
            return id;
        }

        public static int AddPatient(int companyId, int officeId, string firstName = "Pat", string lastName = "Ient")
        {
            // The patient row reuses the new person's id as PatientID, and its UUID is built from
            // that id, so id 42001 gives "UUID-42001".
            int id = AddPerson(firstName, lastName);
            Exec("INSERT INTO Patient (PatientID, CompanyID, OfficeID, PatientUUID) VALUES (@p0, @p1, @p2, @p3)", id, companyId, officeId, "UUID-" + id);
            return id;
        }

        public static int AddInteraction(int patientId, InteractionTypes type, DateTime time, int createdBy)
        {
            int id = NewId();
            Exec("INSERT INTO Interaction (InteractionID, PatientID, InteractionTypeID, InteractionTime, CreatedBy) VALUES (@p0, @p1, @p2, @p3, @p4)",
                id, patientId, (int)type, time, createdBy);
            return id;
        }

        public static void SetSetting(int level, int entityId, short definitionId, object value)
        {
            // With no column list, the values must follow the table's column order. The value is
            // stored as its ToString text, so it must not be null.
            Exec("REPLACE INTO EntitySetting VALUES (@p0, @p1, @p2, @p3)", level, entityId, definitionId, value.ToString());
        }

        /// <summary>
        /// Signs in a new user of a new company and office, with the roles given.
        /// </summary>
        public static EncoreIdentity SignIn(Country country = Country.UnitedStates, params string[] roles)
        {
            // The company id is only a fresh number, and no company row is inserted here.
            int companyId = NewId();
            int officeId = AddOffice(companyId, "Office " + companyId);
            int userId = AddPerson("Ursula", "User");
            var identity = new EncoreIdentity("user" + userId, companyId, officeId, userId, country, country);
            // This replaces any earlier principal on this thread. With no roles given, the
            // principal has none.
            Thread.CurrentPrincipal = new GenericPrincipal(identity, roles);
            return identity;
        }
    }
}
