-- MariaDB schema of the report-data layer: the tables the stored procedures read and the
-- procedures the code calls. Bare and [dbo] procedures live in database dbo, [rm] ones in rm.
-- Loaded by db/start into database dbo; safe to load again.

CREATE TABLE IF NOT EXISTS Person (
  PersonID INT NOT NULL PRIMARY KEY,
  Title VARCHAR(20) NULL,
  FirstName VARCHAR(50) NULL,
  MiddleName VARCHAR(50) NULL,
  LastName VARCHAR(50) NULL,
  Address1 VARCHAR(100) NULL,
  Address2 VARCHAR(100) NULL,
  City VARCHAR(50) NULL,
  State VARCHAR(50) NULL,
  PostalCode VARCHAR(20) NULL,
  Country VARCHAR(50) NULL,
  HomePhone VARCHAR(30) NULL,
  WorkPhone VARCHAR(30) NULL,
  Email VARCHAR(100) NULL,
  Fax VARCHAR(30) NULL
);

CREATE TABLE IF NOT EXISTS Office (
  OfficeID INT NOT NULL PRIMARY KEY,
  CompanyID INT NOT NULL,
  Name VARCHAR(100) NULL,
  Logo BLOB NULL,
  Address1 VARCHAR(100) NULL,
  Address2 VARCHAR(100) NULL,
  City VARCHAR(50) NULL,
  State VARCHAR(50) NULL,
  PostalCode VARCHAR(20) NULL,
  Country VARCHAR(50) NULL
);

CREATE TABLE IF NOT EXISTS Physician (
  PhysicianID INT NOT NULL PRIMARY KEY,
  GroupPractice VARCHAR(100) NULL
);

CREATE TABLE IF NOT EXISTS Patient (
  PatientID INT NOT NULL PRIMARY KEY,
  CompanyID INT NOT NULL,
  OfficeID INT NULL,
  PatientUUID VARCHAR(50) NULL,
  BirthDate DATETIME NULL,
  TimeZone DOUBLE NOT NULL DEFAULT 0,
  Photo BLOB NULL,
  SleepDrID INT NULL,
  PCPID INT NULL,
  ClinicianID INT NULL,
  LowSaturationThreshold INT NOT NULL DEFAULT 88,
  MaskReplacementMonths INT NOT NULL DEFAULT 0,
  Active BOOLEAN NOT NULL DEFAULT 1
);

CREATE TABLE IF NOT EXISTS Interaction (
  InteractionID INT NOT NULL PRIMARY KEY,
  PatientID INT NOT NULL,
  InteractionTypeID INT NOT NULL,
  InteractionTime DATETIME NOT NULL,
  CreatedBy INT NULL,
  KEY (PatientID)
);

CREATE TABLE IF NOT EXISTS MaskPrescription (
  MaskPrescriptionID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  PatientID INT NOT NULL,
  InteractionID INT NULL,
  Description VARCHAR(100) NULL,
  PrescriptionDate DATETIME NOT NULL,
  KEY (PatientID)
);

CREATE TABLE IF NOT EXISTS InactiveDay (
  PatientID INT NOT NULL,
  InactiveDate DATETIME NOT NULL,
  PRIMARY KEY (PatientID, InactiveDate)
);

CREATE TABLE IF NOT EXISTS PhoneInCompliance (
  PhoneInComplianceID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  InteractionID INT NOT NULL,
  TotalTherapyHours DOUBLE NOT NULL DEFAULT 0,
  TotalSessions4Hours INT NOT NULL DEFAULT 0,
  Checksum INT UNSIGNED NULL,
  HumidifierSettings INT NULL,
  TotalBlowerHours DOUBLE NOT NULL DEFAULT 0,
  TherapyStartDate DATETIME NOT NULL,
  TherapyHours7DayAvg DOUBLE NULL,
  TherapyHours30DayAvg DOUBLE NULL,
  Sessions4HoursIn7Days INT NULL,
  Sessions4HoursIn30Days INT NULL,
  KEY (InteractionID)
);

CREATE TABLE IF NOT EXISTS ComplianceVIC (
  InteractionID INT NOT NULL PRIMARY KEY,
  DaysMoreThan4Hours INT NOT NULL DEFAULT 0,
  Checkcode VARCHAR(20) NULL,
  StartDateFromDevice DATETIME NOT NULL,
  ProvidedBy VARCHAR(100) NULL,
  RecordedBy VARCHAR(100) NULL
);

CREATE TABLE IF NOT EXISTS ComplianceVIC90 (
  InteractionID INT NOT NULL PRIMARY KEY,
  AverageCode BOOLEAN NOT NULL DEFAULT 0,
  AverageTherapyHoursPerDay DOUBLE NOT NULL DEFAULT 0,
  Best30StartDate DATETIME NULL,
  Best30EndDate DATETIME NULL,
  Best30CompliantDays TINYINT UNSIGNED NULL,
  CompliantDays TINYINT UNSIGNED NULL,
  DaysWithUsage TINYINT UNSIGNED NULL,
  VIC90Code VARCHAR(20) NULL,
  StartDate DATETIME NOT NULL,
  EndDate DATETIME NOT NULL,
  ProvidedBy VARCHAR(100) NULL,
  RecordedBy VARCHAR(100) NULL,
  RangeAchieved BOOLEAN NOT NULL DEFAULT 0
);

-- One therapy data download from a device, tagged with its interaction.
CREATE TABLE IF NOT EXISTS TherapyDownload (
  InteractionID INT NOT NULL PRIMARY KEY,
  PatientID INT NOT NULL,
  DeviceModel VARCHAR(50) NULL,
  DeviceDescription VARCHAR(100) NULL,
  SerialNumber VARCHAR(50) NULL,
  FirmwareVersion VARCHAR(50) NULL,
  FirstSessionTime DATETIME NULL,
  LastSessionTime DATETIME NULL,
  Suspect BOOLEAN NOT NULL DEFAULT 0,
  KEY (PatientID)
);

CREATE TABLE IF NOT EXISTS EntitySetting (
  EntityHierarchyLevelID TINYINT UNSIGNED NOT NULL,
  EntityID INT NOT NULL,
  EntitySettingDefinitionID SMALLINT NOT NULL,
  SettingValue VARCHAR(100) NOT NULL,
  PRIMARY KEY (EntityHierarchyLevelID, EntityID, EntitySettingDefinitionID)
);

DELIMITER //

CREATE OR REPLACE PROCEDURE GetEntitySettingValues(IN EntityHierarchyLevelID TINYINT UNSIGNED, IN EntityID INT)
BEGIN
  SELECT s.EntitySettingDefinitionID, s.SettingValue
  FROM EntitySetting s
  WHERE s.EntityHierarchyLevelID = EntityHierarchyLevelID AND s.EntityID = EntityID;
END //

CREATE OR REPLACE PROCEDURE rm.GetPatientDemographics(IN Username VARCHAR(100), IN PatientID INT)
BEGIN
  SELECT pp.FirstName AS PatientFirstName, pp.MiddleName AS PatientMiddleName, pp.LastName AS PatientLastName,
         pp.Address1, pp.Address2, pp.City, pp.State AS STATE, pp.PostalCode, pp.Country,
         p.PatientUUID, pp.HomePhone, pp.WorkPhone, pp.Email, pp.Fax, p.BirthDate,
         (SELECT m.Description FROM dbo.MaskPrescription m WHERE m.PatientID = p.PatientID
          ORDER BY m.PrescriptionDate DESC, m.MaskPrescriptionID DESC LIMIT 1) AS Mask,
         p.TimeZone,
         sd.FirstName AS SleepDrFirstName, sd.LastName AS SleepDrLastName, sd.Title AS SleepDrTitle,
         sd.Address1 AS SleepDrAddress1, sd.Address2 AS SleepDrAddress2, sd.City AS SleepDrCity,
         sd.State AS SleepDrState, sd.PostalCode AS SleepDrPostalCode, sd.WorkPhone AS SleepDrPhone,
         sd.Fax AS SleepDrFax, sd.Email AS SleepDrEmail, sdp.GroupPractice AS SleepDrGroupPractice,
         pcp.FirstName AS PCPFirstName, pcp.LastName AS PCPLastName, pcp.Title AS PCPTitle, pcp.WorkPhone AS PCPPhone,
         c.FirstName AS ClinicianFirstName, c.LastName AS ClinicianLastName, c.Title AS ClinicianTitle,
         o.Logo AS OfficeLogo, o.Name AS OfficeName, o.Address1 AS OfficeAddress1, o.Address2 AS OfficeAddress2,
         o.City AS OfficeCity, o.State AS OfficeState, o.PostalCode AS OfficePostalCode, o.Country AS OfficeCountry,
         p.Photo AS PatientPhoto
  FROM dbo.Patient p
  JOIN dbo.Person pp ON pp.PersonID = p.PatientID
  LEFT JOIN dbo.Person sd ON sd.PersonID = p.SleepDrID
  LEFT JOIN dbo.Physician sdp ON sdp.PhysicianID = p.SleepDrID
  LEFT JOIN dbo.Person pcp ON pcp.PersonID = p.PCPID
  LEFT JOIN dbo.Person c ON c.PersonID = p.ClinicianID
  LEFT JOIN dbo.Office o ON o.OfficeID = p.OfficeID
  WHERE p.PatientID = PatientID;
END //

CREATE OR REPLACE PROCEDURE rm.GetLowSaturationThreshold(IN PatientID INT)
BEGIN
  SELECT p.LowSaturationThreshold FROM dbo.Patient p WHERE p.PatientID = PatientID;
END //

CREATE OR REPLACE PROCEDURE rm.GetInteractionByID(IN InteractionID INT)
BEGIN
  SELECT c.FirstName AS CreatedByFirstName, c.LastName AS CreatedByLastName, c.Title AS CreatedByTitle, i.InteractionTime
  FROM dbo.Interaction i
  LEFT JOIN dbo.Person c ON c.PersonID = i.CreatedBy
  WHERE i.InteractionID = InteractionID;
END //

CREATE OR REPLACE PROCEDURE rm.GetPersonNameByPersonID(IN PersonID INT)
BEGIN
  SELECT p.FirstName, p.LastName, p.Title FROM dbo.Person p WHERE p.PersonID = PersonID;
END //

CREATE OR REPLACE PROCEDURE rm.GetInteractionsByPatientID(IN PatientID INT)
BEGIN
  SELECT i.InteractionID, i.InteractionTypeID FROM dbo.Interaction i WHERE i.PatientID = PatientID;
END //

CREATE OR REPLACE PROCEDURE GetInactiveDaysByPatient(IN PatientID INT)
BEGIN
  SELECT d.InactiveDate FROM InactiveDay d WHERE d.PatientID = PatientID ORDER BY d.InactiveDate;
END //

CREATE OR REPLACE PROCEDURE GetPatientIDByInteraction(IN InteractionID INT)
BEGIN
  SELECT i.PatientID FROM Interaction i WHERE i.InteractionID = InteractionID;
END //

DELIMITER ;
