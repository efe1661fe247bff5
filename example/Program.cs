/*
 * Sets a clinician identity as the current thread's principal, then fetches one patient's data and
 * one activation record through the reports service and prints them to the console. The principal
 * is assigned before any report object is obtained, so report code that reads the thread's
 * principal finds this identity.
 */
using System;
using System.Security.Principal;
using System.Threading;
using Encore.DataContainers;
using Encore.DataContainers.Security;
using Encore.ReportsManagement.Contract.Factories;
using Encore.ReportsManagement.Contract.Interfaces;

// Prints the example patient of example/data.sql: their data (name, address, start-of-day hour,
// low-saturation threshold) and their activation (who and when).
var user = new EncoreIdentity("clinician", 9000, 9001, 9002, Country.UnitedStates, Country.UnitedStates);
// The principal gets an empty role array, so IsInRole on it returns false for every role name.
Thread.CurrentPrincipal = new GenericPrincipal(user, new string[0]);

var reports = ReportsManagementFactory.GetObject<IRetrieveInteractionReportData>();
var patient = reports.GetPatientData(9100);
Console.WriteLine("Patient: {0} {1}", patient.FirstName, patient.LastName);
Console.WriteLine("Address: {0}, {1} {2}", patient.PatientAddress.Street1, patient.PatientAddress.City, patient.PatientAddress.PostalCode);
Console.WriteLine("Start of day hour: {0}", patient.StartOfDayHour);
Console.WriteLine("Low saturation threshold: {0}", patient.LsValue);

var activation = reports.GetPatientActivationData(9200);
// The format item {3:yyyy-MM-dd HH:mm} prints InteractionTime to the minute on a 24-hour clock and
// drops the seconds.
Console.WriteLine("Activated by {0} {1} {2} at {3:yyyy-MM-dd HH:mm}", activation.CreatedByTitle, activation.CreatedByFirstName, activation.CreatedByLastName, activation.InteractionTime);
