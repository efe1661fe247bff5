/*
 * Seeds patients, interactions and result rows through TestDb, then reads them back through the
 * report workers from ReportsManagementFactory and compares each field of the returned containers.
 * Most tests start with NewPatient, which signs in and creates a patient in the signed-in office
 * plus a clinician. AssertCreatedByCarl then expects that clinician's name as the interaction's
 * creator. The fixed time _on anchors the seeded dates, so assertions can name exact offsets from
 * it. The unreachable-database test sits in its own non-parallel collection because it swaps the
 * process-wide connection string environment variable.
 */
using System;
using System.Linq;
using Encore.DataContainers;
using Encore.Exception;
using Encore.ReportsManagement.Contract.Factories;
using Encore.ReportsManagement.Contract.Interfaces;
using Xunit;
using ReportEquipmentType = Zentevik.Obtedex.ActiveReports.DataContainers.EquipmentType;

namespace Encore.ReportsManagement.Tests
{
    /// <summary>
    /// Interaction printouts (contacts, equipment, compliance cards, questionnaires), the download
    /// end points and the CCB audit, each read end to end through its public worker.
    /// </summary>
    public class InteractionReportTests
    {
        /// <summary>
        /// Fixed interaction time; the tests derive other dates from it with AddHours or AddDays,
        /// so expected values can be written exactly.
        /// </summary>
        private static readonly DateTime _on = new DateTime(2026, 3, 1, 10, 30, 0);

        /// <summary>
        /// xUnit builds a new class instance for each test, so each test gets its own worker from
        /// the factory.
        /// </summary>
        private readonly IRetrieveInteractionReportData _worker = ReportsManagementFactory.GetObject<IRetrieveInteractionReportData>();

        /// <summary>
        /// A patient of the signed-in user's office and a clinician who records interactions.
        /// </summary>
        private static (int Patient, int Clinician) NewPatient()
        {
            // SignIn comes first because the patient must belong to the returned user's company
            // and office.
            var user = TestDb.SignIn();
            // Returns ids only; the clinician is a plain person whose first name, last name and
            // title the readers later return as the creator fields.
            return (TestDb.AddPatient(user.CompanyId, user.OfficeId), TestDb.AddPerson("Carl", "Clinician", "RT"));
        }

        private static void AssertCreatedByCarl(Zentevik.Obtedex.ActiveReports.DataContainers.InteractionData data)
        {
            // These are the values NewPatient gives the clinician, so a match shows the reader
            // resolved the creator recorded on the interaction.
            Assert.Equal("Carl", data.CreatedByFirstName);
            Assert.Equal("Clinician", data.CreatedByLastName);
            Assert.Equal("RT", data.CreatedByTitle);
        }

        /// <summary>
        /// Inserts a row of answers Q1..Qn (null is unanswered) for the interaction.
        /// </summary>
        private static void AddAnswers(string table, int interactionId, params object[] answers)
        {
            // Parameter @p0 carries the interaction id, so answer i takes column Q(i+1) and
            // parameter @p(i+1); for two answers the text becomes INSERT INTO T (InteractionID,
            // Q1, Q2) VALUES (@p0, @p1, @p2).
            var columns = string.Concat(answers.Select((a, i) => ", Q" + (i + 1)));
            var values = string.Concat(answers.Select((a, i) => ", @p" + (i + 1)));
            // The interaction id is prepended so the argument array lines up with the numbered
            // parameters; a null answer is stored as a null column.
            TestDb.Exec("INSERT INTO " + table + " (InteractionID" + columns + ") VALUES (@p0" + values + ")",
                new object[] { interactionId }.Concat(answers).ToArray());
        }

        [Fact]
        public void GetPatientContacts_ReadsTheFirstContactOfTheInteraction()
        {
            var (patient, clinician) = NewPatient();
            int interaction = TestDb.AddInteraction(patient, InteractionTypes.PatientInformationUpdate, _on, clinician);
            const string contact = "INSERT INTO PatientContact (InteractionID, ContactDate, ContactTypeDescription, ReasonDescription, Notes) VALUES (@p0, @p1, @p2, @p3, @p4)";
            // The earlier contact is inserted first, so it is both the first row and the earliest;
            // the assertions show the reader returns it, with InteractionTime taken from its
            // ContactDate rather than from the interaction.
            TestDb.Exec(contact, interaction, _on.AddHours(-1), "Phone call", "Mask leaks", "Refitted");
            TestDb.Exec(contact, interaction, _on, "Letter", "Follow-up", "Sent");

            // Argument order here is patient then interaction, unlike GetEquipmentInteraction,
            // which takes the interaction first.
            var data = _worker.GetPatientContacts(patient, interaction);

            Assert.Equal(_on.AddHours(-1), data.InteractionTime);
            Assert.Equal("Phone call", data.TypeDescription);
            Assert.Equal("Mask leaks", data.ReasonDescription);
            Assert.Equal("Refitted", data.Notes);
            AssertCreatedByCarl(data);
        }

        [Fact]
        public void GetEquipmentInteraction_ReadsTheRowsOwnTypeAndTheMaskExpiry()
        {
            var (patient, clinician) = NewPatient();
            // With 3 replacement months the expected expiry is the interaction time plus 90 days,
            // that is 30 days per month.
            TestDb.Exec("UPDATE Patient SET MaskReplacementMonths = 3 WHERE PatientID = @p0", patient);
            int interaction = TestDb.AddInteraction(patient, InteractionTypes.PAPInventory, _on, clinician);
            const string equipment = "INSERT INTO EquipmentPrescription (InteractionID, InventoryTypeID, EquipmentTypeID, Description, SerialNumber, Comments) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)";
            // This row has a different inventory type, so the reader must skip it and pick the PAP
            // row even though this one was inserted first.
            TestDb.Exec(equipment, interaction, (int)EquipmentType.Manual, (int)ReportEquipmentType.Manual, "Other inventory", "X", null);
            TestDb.Exec(equipment, interaction, (int)EquipmentType.PAP, (int)ReportEquipmentType.Mask, "Item", "SN-1", "Fits");

            var data = _worker.GetEquipmentInteraction(interaction, patient, EquipmentType.PAP);

            Assert.Equal(ReportEquipmentType.Mask, data.EquipmentType);
            Assert.Equal("Item", data.Description);
            Assert.Equal("SN-1", data.SerialNumber);
            Assert.Equal("Fits", data.Comments);
            Assert.Equal(_on, data.InteractionTime);
            // 3 months times 30 days gives _on.AddDays(90).
            Assert.Equal(_on.AddDays(90), data.ExpirationDate);
            AssertCreatedByCarl(data);
        }

        [Fact]
        public void GetEquipmentInteraction_NoReplacementPeriodAndNoCreatorLeaveThemUnset()
        {
            var (patient, _) = NewPatient();
            // A creator id of 0 and no MaskReplacementMonths on the patient: the reader leaves the
            // creator name null and the expiry at DateTime.MinValue instead of failing.
            int interaction = TestDb.AddInteraction(patient, InteractionTypes.PAPInventory, _on, 0);
            // Only the id columns are given, as raw numbers; the assertion expects the row to be
            // read back as the mask of the PAP inventory.
            TestDb.Exec("INSERT INTO EquipmentPrescription (InteractionID, InventoryTypeID, EquipmentTypeID) VALUES (@p0, 1, 4)", interaction);

            var data = _worker.GetEquipmentInteraction(interaction, patient, EquipmentType.PAP);

            Assert.Equal(ReportEquipmentType.Mask, data.EquipmentType);
            Assert.Equal(DateTime.MinValue, data.ExpirationDate);
            Assert.Null(data.CreatedByFirstName);
        }

        [Fact]
        public void GetPhonedInComplianceDataByInteractionID_ReadsTheFiguresAndTheCreator()
        {
            var (patient, clinician) = NewPatient();
            int interaction = TestDb.AddInteraction(patient, InteractionTypes.GetInCenterComplianceData, _on, clinician);
            // The checksum 4000000000 is above int.MaxValue (2147483647), so it can only
            // round-trip through the unsigned field that the assertion compares with 4000000000u.
            TestDb.Exec("INSERT INTO PhoneInCompliance (InteractionID, TotalTherapyHours, TotalSessions4Hours, Checksum, HumidifierSettings, TotalBlowerHours, TherapyStartDate, TherapyHours7DayAvg, TherapyHours30DayAvg, Sessions4HoursIn7Days, Sessions4HoursIn30Days) VALUES (@p0, 210.5, 40, 4000000000, 3, 220.25, @p1, 6.5, 7, 6, 25)",
                interaction, _on.AddDays(-30));

            var data = _worker.GetPhonedInComplianceDataByInteractionID(interaction);

            Assert.Equal(interaction, data.InteractionID);
            Assert.Equal(_on, data.InteractionTime);
            Assert.Equal(210.5, data.TotalTherapyHours);
            Assert.Equal(40, data.TotalSessions4Hours);
            Assert.Equal(4000000000u, data.Checksum);
            Assert.Equal(3, data.HumidifierSetting);
            Assert.Equal(220.25, data.TotalBlowerHours);
            Assert.Equal(_on.AddDays(-30), data.TherapyStartDate);
            Assert.Equal(6.5, data.TherapyHours7DayAverage);
            Assert.Equal(7, data.TherapyHours30DayAverage);
            Assert.Equal(6, data.SessionsMoreThan4HoursIn7Days);
            Assert.Equal(25, data.SessionsMoreThan4HoursIn30Days);
            AssertCreatedByCarl(data);
        }

        [Fact]
        public void GetComplianceVicDataByInteractionID_ReadsTheCard()
        {
            var (patient, clinician) = NewPatient();
            int interaction = TestDb.AddInteraction(patient, InteractionTypes.GetComplianceVicData, _on, clinician);
            // The insert lists no columns, so the values follow the table's own column order:
            // interaction, days, check code, start date, provided by, recorded by.
            TestDb.Exec("INSERT INTO ComplianceVIC VALUES (@p0, 21, 'AB12', @p1, 'Patient', 'Nurse')", interaction, _on.AddDays(-30));

            var data = _worker.GetComplianceVicDataByInteractionID(interaction);

            Assert.Equal(21, data.DaysMoreThan4Hours);
            Assert.Equal("AB12", data.Checkcode);
            Assert.Equal(_on.AddDays(-30), data.StartDateFromDevice);
            Assert.Equal("Patient", data.ProvidedBy);
            Assert.Equal("Nurse", data.RecordedBy);
            Assert.Equal(_on, data.InteractionTime);
        }

        private static int AddVic90(int patient, int clinician, DateTime on, string code, byte? compliantDays)
        {
            // Each call creates its own interaction at the given time, with a 90-day window ending
            // at that time; AverageCode and RangeAchieved are stored as 1, which the reader
            // returns as true.
            int interaction = TestDb.AddInteraction(patient, InteractionTypes.GetVIC90ComplianceData, on, clinician);
            TestDb.Exec("INSERT INTO ComplianceVIC90 (InteractionID, AverageCode, AverageTherapyHoursPerDay, CompliantDays, VIC90Code, StartDate, EndDate, RangeAchieved) VALUES (@p0, 1, 5.5, @p1, @p2, @p3, @p4, 1)",
                interaction, compliantDays, code, on.AddDays(-90), on);
            return interaction;
        }

        [Fact]
        public void GetComplianceVic90_ReadsOneAndTheCurrentWithThePrevious()
        {
            var (patient, clinician) = NewPatient();
            // Four readings sit at -200, -100, 0 and +100 days around _on; the
            // current-and-previous reader must return the current one and the newest before it,
            // leaving out both the oldest and the later one.
            AddVic90(patient, clinician, _on.AddDays(-200), "OLDEST", 50);
            // This reading stores no compliant-day count and never gets Best30 or usage values,
            // which the assertions on old expect back as null.
            AddVic90(patient, clinician, _on.AddDays(-100), "PREVIOUS", null);
            int current = AddVic90(patient, clinician, _on, "CURRENT", 70);
            AddVic90(patient, clinician, _on.AddDays(100), "LATER", 80);
            // Best30CompliantDays, CompliantDays and DaysWithUsage become the 30-day, 90-day and
            // usage counts: 28, 70 and 85 below.
            TestDb.Exec("UPDATE ComplianceVIC90 SET Best30StartDate = @p1, Best30EndDate = @p2, Best30CompliantDays = 28, DaysWithUsage = 85, ProvidedBy = 'Patient', RecordedBy = 'Nurse' WHERE InteractionID = @p0",
                current, _on.AddDays(-40), _on.AddDays(-10));

            var one = _worker.GetComplianceVic90DataByInteractionID(current);
            var both = _worker.GetComplianceVIC90DataCurrentAndPreviousByInteraction(patient, current);

            Assert.True(one.AverageCode);
            Assert.Equal(5.5, one.AverageTherapyHoursPerDay);
            Assert.Equal(_on.AddDays(-40), one.Best30StartDate);
            Assert.Equal(_on.AddDays(-10), one.Best30EndDate);
            Assert.Equal((byte?)28, one.CompliantDaysIn30DayPeriod);
            Assert.Equal((byte?)70, one.CompliantDaysIn90DayPeriod);
            Assert.Equal((byte?)85, one.DaysWithUsageIn90DayPeriod);
            Assert.Equal("CURRENT", one.VIC90Code);
            Assert.Equal(_on.AddDays(-90), one.StartDate);
            Assert.Equal(_on, one.EndDate);
            Assert.Equal(_on, one.InteractionTime);
            Assert.Equal("Patient", one.ProvidedBy);
            Assert.Equal("Nurse", one.RecordedBy);
            Assert.True(one.NinetyDayRangeAchieved);

            // Newest first: CURRENT, then PREVIOUS, so both[1] is the earlier reading.
            Assert.Equal(new[] { "CURRENT", "PREVIOUS" }, both.Select(v => v.VIC90Code));
            var old = both[1];
            Assert.Equal(_on.AddDays(-100), old.InteractionTime);
            Assert.Null(old.Best30StartDate);
            Assert.Null(old.Best30EndDate);
            Assert.Null(old.CompliantDaysIn30DayPeriod);
            Assert.Null(old.CompliantDaysIn90DayPeriod);
            Assert.Null(old.DaysWithUsageIn90DayPeriod);
        }

        [Fact]
        public void GetESSQuestionnaires_ReadsEightAnswersAndTheCreator()
        {
            var (patient, clinician) = NewPatient();
            int interaction = TestDb.AddInteraction(patient, InteractionTypes.GetEssQuestionnaireResults, _on, clinician);
            // The fifth answer is null, and the expected answers show the reader turns it into 0.
            AddAnswers("ESSQuestionnaire", interaction, 0, 1, 2, 3, null, 1, 2, 3);

            var data = _worker.GetESSQuestionnaires(interaction);

            Assert.Equal(Enumerable.Range(1, 8), data.Questions.Select(q => q.QuestionNumber));
            Assert.Equal(new[] { 0, 1, 2, 3, 0, 1, 2, 3 }, data.Questions.Select(q => q.Answer));
            Assert.Equal(_on, data.InteractionTime);
            AssertCreatedByCarl(data);
        }

        [Fact]
        public void GetFOSQQuestionnaires_ReadsThirtyAnswersAndScoresThem()
        {
            var (patient, clinician) = NewPatient();
            int interaction = TestDb.AddInteraction(patient, InteractionTypes.GetFosqQuestionnaireResults, _on, clinician);
            // Activity 2, Vigilance 13 / 7 = 1.86, Intimacy 4, Productivity 1, SocialOutcome 3.5.
            var answers = new object[30];
            // Every activity item answers 2, so their mean is 2.
            foreach (int q in new[] { 2, 7, 9, 10, 11, 14, 22, 30, 29 }) answers[q - 1] = 2;
            // The vigilance items get 2 here, and question 3 is lowered to 1 two lines down,
            // giving 1 + 6 × 2 = 13 over seven items.
            foreach (int q in new[] { 3, 4, 5, 6, 8, 12, 17 }) answers[q - 1] = 2;
            answers[3 - 1] = 1;
            // Questions 25 to 28 answer 4, so Intimacy is 4; data.Questions[24] below is question
            // 25.
            foreach (int q in new[] { 25, 26, 27, 28 }) answers[q - 1] = 4;
            // Every productivity item answers 1, giving 1.
            foreach (int q in new[] { 1, 13, 15, 16, 18, 19, 20, 21 }) answers[q - 1] = 1;
            // Questions 23 and 24 answer 3 and 4, so SocialOutcome is 3.5.
            answers[23 - 1] = 3;
            answers[24 - 1] = 4;
            // The array is passed as the params array itself, so all thirty slots become Q1 to
            // Q30.
            AddAnswers("FOSQQuestionnaire", interaction, answers);

            var data = _worker.GetFOSQQuestionnaires(interaction);

            Assert.Equal(30, data.Questions.Count);
            Assert.Equal(4, data.Questions[24].Answer);
            Assert.Equal(2.0, data.ActivityLevel);
            // Doubles are compared exactly, so the worker must return category values rounded to
            // two decimals: 13 / 7 = 1.857... becomes 1.86.
            Assert.Equal(1.86, data.Vigilance);
            Assert.Equal(4.0, data.Intimacy);
            Assert.Equal(1.0, data.GeneralProductivity);
            Assert.Equal(3.5, data.SocialOutcome);
            // The score is the sum of the five categories: 2 + 1.86 + 4 + 1 + 3.5 = 12.36.
            Assert.Equal(12.36, data.Score);
            Assert.Equal(_on, data.InteractionTime);
            AssertCreatedByCarl(data);
        }

        [Fact]
        public void GetShortFOSQQuestionnaires_ReadsTenAnswersAndScoresThem()
        {
            var (patient, clinician) = NewPatient();
            int interaction = TestDb.AddInteraction(patient, InteractionTypes.GetShortFOSQQuestionnaireResults, _on, clinician);
            // Productivity (1, 2) 3.5, Vigilance (3, 4, 9) 7 / 3 = 2.33, Activity (5, 6, 8) 4,
            // SocialOutcome (7) 1, Intimacy (10) 2.
            AddAnswers("ShortFOSQQuestionnaire", interaction, 3, 4, 2, 2, 4, 4, 1, 4, 3, 2);

            var data = _worker.GetShortFOSQQuestionnaires(interaction);

            Assert.Equal(Enumerable.Range(1, 10), data.Questions.Select(q => q.QuestionNumber));
            Assert.Equal(3.5, data.GeneralProductivity);
            Assert.Equal(2.33, data.Vigilance);
            Assert.Equal(4.0, data.ActivityLevel);
            Assert.Equal(1.0, data.SocialOutcome);
            Assert.Equal(2.0, data.Intimacy);
            // 3.5 + 2.33 + 4 + 1 + 2 = 12.83.
            Assert.Equal(12.83, data.Score);
            AssertCreatedByCarl(data);
        }

        [Fact]
        public void GetShortFOSQQuestionnaires_AnUnansweredCategoryTakesTheMeanOfTheOthers()
        {
            var (patient, clinician) = NewPatient();
            int interaction = TestDb.AddInteraction(patient, InteractionTypes.GetShortFOSQQuestionnaireResults, _on, clinician);
            // Intimacy (10) unanswered; the other four average (3 + 2 + 4 + 3) / 4 = 3.
            AddAnswers("ShortFOSQQuestionnaire", interaction, 3, 3, 2, 2, 4, 4, 3, 4, 2, null);

            var data = _worker.GetShortFOSQQuestionnaires(interaction);

            // Intimacy itself stays 0.0. The score of 15 equals the four answered categories, 3 +
            // 2 + 4 + 3 = 12, plus their mean of 3.
            Assert.Equal(0.0, data.Intimacy);
            Assert.Equal(15.0, data.Score);
        }

        [Fact]
        public void GetShortFOSQQuestionnaires_NothingAnsweredScoresZero()
        {
            var (patient, clinician) = NewPatient();
            int interaction = TestDb.AddInteraction(patient, InteractionTypes.GetShortFOSQQuestionnaireResults, _on, clinician);
            // new object[10] is taken as the params array itself, giving ten null answers; with no
            // category answered there is no mean to fill in, and every figure is 0.
            AddAnswers("ShortFOSQQuestionnaire", interaction, new object[10]);

            var data = _worker.GetShortFOSQQuestionnaires(interaction);

            Assert.Equal(10, data.Questions.Count);
            Assert.Equal(0.0, data.ActivityLevel + data.Vigilance + data.Intimacy + data.GeneralProductivity + data.SocialOutcome);
            Assert.Equal(0.0, data.Score);
        }

        [Fact]
        public void GetFollowUpQuestionnaires_ReadsTwelveAnswersWithTheirText()
        {
            var (patient, clinician) = NewPatient();
            int interaction = TestDb.AddInteraction(patient, InteractionTypes.GetFollowUpQuestionnaireData, _on, clinician);
            // Only questions 1 and 12 get an answer and a text; every other question must come
            // back as answer 0 with an empty text, as question 6 shows.
            TestDb.Exec("INSERT INTO FollowUpQuestionnaire (InteractionID, Q1, F1, Q12, F12) VALUES (@p0, 1, 'Sleeps well', 2, 'Dry mouth')", interaction);

            var data = _worker.GetFollowUpQuestionnaires(interaction);

            Assert.Equal(Enumerable.Range(1, 12), data.Questions.Select(q => q.QuestionNumber));
            Assert.Equal(1, data.Questions[0].Answer);
            Assert.Equal("Sleeps well", data.Questions[0].TextAnswer);
            Assert.Equal(0, data.Questions[5].Answer);
            Assert.Equal(string.Empty, data.Questions[5].TextAnswer);
            Assert.Equal(2, data.Questions[11].Answer);
            Assert.Equal("Dry mouth", data.Questions[11].TextAnswer);
            Assert.Equal(_on, data.InteractionTime);
            AssertCreatedByCarl(data);
        }

        [Fact]
        public void CustomQuestionnaire_AnsweredAndBlank()
        {
            var (patient, clinician) = NewPatient();
            int template = TestDb.NewId();
            TestDb.Exec("INSERT INTO CustomQuestionnaireTemplate VALUES (@p0, 'Comfort', 3)", template);
            // The id for the second question is drawn first, and both questions and responses are
            // inserted second-first, so the expected order 1, 2 does not follow insertion order.
            int second = TestDb.NewId(), first = TestDb.NewId();
            const string question = "INSERT INTO CustomQuestionnaireQuestion VALUES (@p0, @p1, @p2, @p3, @p4)";
            // Values follow the table's column order: id, template, number, text, required flag.
            TestDb.Exec(question, second, template, 2, "Any pain?", false);
            TestDb.Exec(question, first, template, 1, "Mask comfortable?", true);
            int interaction = TestDb.AddInteraction(patient, InteractionTypes.ReceiveCustomQuestionnaireResponses, _on, clinician);
            const string response = "INSERT INTO CustomQuestionnaireResponse VALUES (@p0, @p1, @p2)";
            TestDb.Exec(response, interaction, second, "No");
            TestDb.Exec(response, interaction, first, "Yes");

            var answered = _worker.GetCustomQuestionaire(interaction);
            // The blank form is read from the template id alone, with no interaction.
            var blank = _worker.GetBlankCustomQuestionaire(template);

            Assert.Equal("Comfort", answered.QuestionnaireTitle);
            Assert.Equal(3, answered.QuestionnaireVersion);
            Assert.Equal(_on, answered.InteractionTime);
            AssertCreatedByCarl(answered);
            Assert.Equal(new[] { 1, 2 }, answered.QuestionList.Select(q => q.Number));
            Assert.Equal(new[] { "Mask comfortable?", "Any pain?" }, answered.QuestionList.Select(q => q.Text));
            Assert.Equal(new[] { "Yes", "No" }, answered.QuestionList.Select(q => q.Response));
            Assert.Equal(new[] { true, false }, answered.QuestionList.Select(q => q.Required));

            Assert.Equal("Comfort", blank.QuestionnaireTitle);
            Assert.Equal(3, blank.QuestionnaireVersion);
            // Without an interaction the blank form has DateTime.MinValue as its time and an empty
            // string, not null, for each response.
            Assert.Equal(DateTime.MinValue, blank.InteractionTime);
            Assert.Equal(new[] { "Mask comfortable?", "Any pain?" }, blank.QuestionList.Select(q => q.Text));
            Assert.All(blank.QuestionList, q => Assert.Equal(string.Empty, q.Response));
        }

        [Fact]
        public void GetDownloadEndpointsByInteractionId_ReadsTheDownloadOrGivesMinValuesForNone()
        {
            var (patient, clinician) = NewPatient();
            int interaction = TestDb.AddInteraction(patient, InteractionTypes.PerformanceCheck, _on, clinician);
            // Suspect is stored as 1, which comes back as the third tuple item, true.
            TestDb.Exec("INSERT INTO TherapyDownload (InteractionID, PatientID, FirstSessionTime, LastSessionTime, Suspect) VALUES (@p0, @p1, @p2, @p3, 1)",
                interaction, patient, _on.AddDays(-30), _on.AddHours(-2));
            var worker = ReportsManagementFactory.GetObject<IRetrieveTherapyReportData>();

            var download = worker.GetDownloadEndpointsByInteractionId(interaction);
            // A fresh id with no download row gives MinValue for both ends and false rather than
            // an exception.
            var none = worker.GetDownloadEndpointsByInteractionId(TestDb.NewId());

            Assert.Equal(_on.AddDays(-30), download.Item1);
            Assert.Equal(_on.AddHours(-2), download.Item2);
            Assert.True(download.Item3);
            Assert.Equal((DateTime.MinValue, DateTime.MinValue, false), (none.Item1, none.Item2, none.Item3));
        }

        [Fact]
        public void GetCCBAuditData_ReadsTheTicketsChangesWithCountryNames()
        {
            TestDb.SignIn();
            // NewId makes the ticket distinct, so only this test's rows carry it.
            string ticket = "CCB-" + TestDb.NewId();
            // The Rx state columns are fixed literals: remote goes 0 to 1 and to-card 1 to 0, as
            // the last assertions check.
            const string entry = "INSERT INTO DeviceStatusAuditLog (TicketNumber, CountryID, DeviceCode, Username, DateCreated, PreviousEnabledState, CurrentEnabledState, PreviousRxRemotelyState, CurrentRxRemotelyState, PreviousRxToCardState, CurrentRxToCardState) VALUES (@p0, @p1, @p2, 'admin', @p3, @p4, @p5, 0, 1, 1, 0)";
            // DEV-B is inserted first but dated one day after DEV-A, so the expected DEV-A, DEV-B
            // order is not insertion order.
            TestDb.Exec(entry, ticket, (int)Country.Japan, "DEV-B", _on.AddDays(1), true, false);
            TestDb.Exec(entry, ticket, (int)Country.UnitedStates, "DEV-A", _on, false, true);
            // The ticket plus X must not match, so the audit reads only rows whose ticket equals
            // the argument exactly.
            TestDb.Exec(entry, ticket + "X", (int)Country.UnitedStates, "DEV-C", _on, false, true);

            var data = ReportsManagementFactory.GetObject<IRetrieveBusinessReportData>().GetCCBAuditData(ticket);

            Assert.Equal(new[] { "DEV-A", "DEV-B" }, data.DeviceApprovals.Select(a => a.DeviceDescription));
            // CountryName is the name of the Country enum member.
            Assert.Equal(new[] { "UnitedStates", "Japan" }, data.DeviceApprovals.Select(a => a.CountryName));
            var first = data.DeviceApprovals[0];
            // The expected 1 is the number stored from (int)Country.UnitedStates.
            Assert.Equal(1, first.CountryId);
            Assert.Equal("admin", first.Username);
            Assert.Equal(_on, first.DateCreated);
            Assert.False(first.PreviousEnabledState);
            Assert.True(first.CurrentEnabledState);
            Assert.False(first.PreviousRxRemotelyState);
            Assert.True(first.CurrentRxRemotelyState);
            Assert.True(first.PreviousRxToCardState);
            Assert.False(first.CurrentRxToCardState);
        }
    }

    /// <summary>
    /// Tests that point the library at an unreachable database run alone, after the others.
    /// </summary>
    [CollectionDefinition("Database unreachable", DisableParallelization = true)]
    public class DatabaseUnreachableCollection
    {
    }

    [Collection("Database unreachable")]
    public class DatabaseUnreachableTests
    {
        [Fact]
        public void AReaderWhoseProcedureFails_ThrowsDataAccessException()
        {
            // Sign-in happens before the connection string is replaced.
            TestDb.SignIn();
            // The old value is kept so that finally can put it back, even when it was null.
            string saved = Environment.GetEnvironmentVariable("EncoreConnectionString");
            // Points at a socket path that does not exist, with a 2-second connection timeout so
            // the failure comes quickly.
            Environment.SetEnvironmentVariable("EncoreConnectionString", "Server=/run/mysqld/no-such.sock;Protocol=Unix;User ID=root;Database=dbo;Connection Timeout=2");
            try
            {
                // The worker is requested after the swap; a failed connection is expected to
                // surface as DataAccessException wrapping the underlying error.
                var error = Assert.Throws<DataAccessException>(() => ReportsManagementFactory.GetObject<IRetrieveInteractionReportData>().GetESSQuestionnaires(1));
                Assert.NotNull(error.InnerException);
            }
            finally
            {
                // Restoring in finally keeps later tests on the real database even when the
                // assertion fails.
                Environment.SetEnvironmentVariable("EncoreConnectionString", saved);
            }
        }
    }
}
