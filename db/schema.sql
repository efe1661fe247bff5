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
  Fax VARCHAR(30) NULL,
  AlternatePhone VARCHAR(30) NULL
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
  GroupPractice VARCHAR(100) NULL,
  HospitalAffiliation VARCHAR(100) NULL,
  SpecialityDesc VARCHAR(100) NULL,
  UniquePhysicianID VARCHAR(50) NULL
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
  Active BOOLEAN NOT NULL DEFAULT 1,
  SleepLabID INT NULL,
  BestTimeToContact VARCHAR(50) NULL,
  GenderID INT NOT NULL DEFAULT 0,
  MaritalStatusID INT NOT NULL DEFAULT 0,
  PreferredContactMethodID INT NOT NULL DEFAULT 0,
  GovernmentID VARCHAR(50) NULL,
  SetupDate DATETIME NULL,
  StuckInAutoTrial BOOLEAN NOT NULL DEFAULT 0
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
  TherapyMode VARCHAR(50) NULL,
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

-- A contact with the patient, recorded in a patient information update interaction.
CREATE TABLE IF NOT EXISTS PatientContact (
  PatientContactID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  InteractionID INT NOT NULL,
  ContactDate DATETIME NOT NULL,
  ContactTypeDescription VARCHAR(100) NULL,
  ReasonDescription VARCHAR(100) NULL,
  Notes VARCHAR(1000) NULL,
  KEY (InteractionID)
);

-- Equipment handed out in a PAP inventory, ET inventory or patient management interaction.
-- InventoryTypeID is the kind of interaction it was handed out in (Encore.DataContainers.EquipmentType:
-- 1 PAP, 2 ET, 3 Management); EquipmentTypeID is the item's own type (the report-side
-- EquipmentType: 4 Mask, 5 Humidifier, 6 HeatedTubing, 7 Manual, 8 EquipmentOrderType).
CREATE TABLE IF NOT EXISTS EquipmentPrescription (
  EquipmentPrescriptionID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  InteractionID INT NOT NULL,
  InventoryTypeID TINYINT UNSIGNED NOT NULL,
  EquipmentTypeID TINYINT UNSIGNED NOT NULL,
  Description VARCHAR(100) NULL,
  SerialNumber VARCHAR(50) NULL,
  Comments VARCHAR(1000) NULL,
  KEY (InteractionID)
);

-- Questionnaire answers, one row per interaction and one column per question; NULL is unanswered.
CREATE TABLE IF NOT EXISTS ESSQuestionnaire (
  InteractionID INT NOT NULL PRIMARY KEY,
  Q1 INT NULL,
  Q2 INT NULL,
  Q3 INT NULL,
  Q4 INT NULL,
  Q5 INT NULL,
  Q6 INT NULL,
  Q7 INT NULL,
  Q8 INT NULL
);

CREATE TABLE IF NOT EXISTS FOSQQuestionnaire (
  InteractionID INT NOT NULL PRIMARY KEY,
  Q1 INT NULL,
  Q2 INT NULL,
  Q3 INT NULL,
  Q4 INT NULL,
  Q5 INT NULL,
  Q6 INT NULL,
  Q7 INT NULL,
  Q8 INT NULL,
  Q9 INT NULL,
  Q10 INT NULL,
  Q11 INT NULL,
  Q12 INT NULL,
  Q13 INT NULL,
  Q14 INT NULL,
  Q15 INT NULL,
  Q16 INT NULL,
  Q17 INT NULL,
  Q18 INT NULL,
  Q19 INT NULL,
  Q20 INT NULL,
  Q21 INT NULL,
  Q22 INT NULL,
  Q23 INT NULL,
  Q24 INT NULL,
  Q25 INT NULL,
  Q26 INT NULL,
  Q27 INT NULL,
  Q28 INT NULL,
  Q29 INT NULL,
  Q30 INT NULL
);

CREATE TABLE IF NOT EXISTS ShortFOSQQuestionnaire (
  InteractionID INT NOT NULL PRIMARY KEY,
  Q1 INT NULL,
  Q2 INT NULL,
  Q3 INT NULL,
  Q4 INT NULL,
  Q5 INT NULL,
  Q6 INT NULL,
  Q7 INT NULL,
  Q8 INT NULL,
  Q9 INT NULL,
  Q10 INT NULL
);

-- The follow-up form pairs each numeric answer Qi with a text answer Fi.
CREATE TABLE IF NOT EXISTS FollowUpQuestionnaire (
  InteractionID INT NOT NULL PRIMARY KEY,
  Q1 INT NULL,
  F1 VARCHAR(1000) NULL,
  Q2 INT NULL,
  F2 VARCHAR(1000) NULL,
  Q3 INT NULL,
  F3 VARCHAR(1000) NULL,
  Q4 INT NULL,
  F4 VARCHAR(1000) NULL,
  Q5 INT NULL,
  F5 VARCHAR(1000) NULL,
  Q6 INT NULL,
  F6 VARCHAR(1000) NULL,
  Q7 INT NULL,
  F7 VARCHAR(1000) NULL,
  Q8 INT NULL,
  F8 VARCHAR(1000) NULL,
  Q9 INT NULL,
  F9 VARCHAR(1000) NULL,
  Q10 INT NULL,
  F10 VARCHAR(1000) NULL,
  Q11 INT NULL,
  F11 VARCHAR(1000) NULL,
  Q12 INT NULL,
  F12 VARCHAR(1000) NULL
);

-- Custom questionnaires: a template, its questions, and the responses given in an interaction.
CREATE TABLE IF NOT EXISTS CustomQuestionnaireTemplate (
  QuestionnaireTemplateID INT NOT NULL PRIMARY KEY,
  TemplateName VARCHAR(100) NULL,
  TemplateVersion INT NOT NULL DEFAULT 1
);

CREATE TABLE IF NOT EXISTS CustomQuestionnaireQuestion (
  QuestionID INT NOT NULL PRIMARY KEY,
  QuestionnaireTemplateID INT NOT NULL,
  QuestionOrderID INT NOT NULL,
  QuestionText VARCHAR(1000) NULL,
  IsRequired BOOLEAN NOT NULL DEFAULT 0,
  KEY (QuestionnaireTemplateID)
);

CREATE TABLE IF NOT EXISTS CustomQuestionnaireResponse (
  InteractionID INT NOT NULL,
  QuestionID INT NOT NULL,
  Response VARCHAR(1000) NULL,
  PRIMARY KEY (InteractionID, QuestionID)
);

-- Changes of a device's approval in a country, each made under a CCB ticket.
CREATE TABLE IF NOT EXISTS DeviceStatusAuditLog (
  DeviceStatusAuditLogID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  TicketNumber VARCHAR(50) NOT NULL,
  CountryID INT NOT NULL,
  DeviceCode VARCHAR(100) NULL,
  Username VARCHAR(100) NULL,
  DateCreated DATETIME NOT NULL,
  PreviousEnabledState BOOLEAN NOT NULL DEFAULT 0,
  CurrentEnabledState BOOLEAN NOT NULL DEFAULT 0,
  PreviousRxRemotelyState BOOLEAN NOT NULL DEFAULT 0,
  CurrentRxRemotelyState BOOLEAN NOT NULL DEFAULT 0,
  PreviousRxToCardState BOOLEAN NOT NULL DEFAULT 0,
  CurrentRxToCardState BOOLEAN NOT NULL DEFAULT 0,
  KEY (TicketNumber)
);

DELIMITER //

-- The creator's id is returned for the caller to look up the name.
CREATE OR REPLACE PROCEDURE GetPhoneInCompliance(IN Username VARCHAR(100), IN InteractionID INT)
BEGIN
  SELECT p.InteractionID, i.InteractionTime, p.TotalTherapyHours, p.TotalSessions4Hours, p.Checksum,
         p.HumidifierSettings, p.TotalBlowerHours, p.TherapyStartDate, p.TherapyHours7DayAvg,
         p.TherapyHours30DayAvg, p.Sessions4HoursIn7Days, p.Sessions4HoursIn30Days, i.CreatedBy
  FROM PhoneInCompliance p
  JOIN Interaction i ON i.InteractionID = p.InteractionID
  WHERE p.InteractionID = InteractionID
  ORDER BY p.PhoneInComplianceID;
END //

CREATE OR REPLACE PROCEDURE GetComplianceVICByInteractionID(IN Username VARCHAR(100), IN InteractionID INT)
BEGIN
  SELECT v.DaysMoreThan4Hours, v.Checkcode, v.StartDateFromDevice, v.ProvidedBy, v.RecordedBy, i.InteractionTime
  FROM ComplianceVIC v
  JOIN Interaction i ON i.InteractionID = v.InteractionID
  WHERE v.InteractionID = InteractionID;
END //

CREATE OR REPLACE PROCEDURE rm.GetComplianceVIC90ByInteractionID(IN InteractionID INT, IN Username VARCHAR(100))
BEGIN
  SELECT v.AverageCode, v.AverageTherapyHoursPerDay, v.Best30StartDate, v.Best30EndDate, v.Best30CompliantDays,
         v.CompliantDays, v.DaysWithUsage, i.InteractionTime, v.VIC90Code, v.StartDate, v.EndDate,
         v.ProvidedBy, v.RecordedBy, v.RangeAchieved
  FROM dbo.ComplianceVIC90 v
  JOIN dbo.Interaction i ON i.InteractionID = v.InteractionID
  WHERE v.InteractionID = InteractionID;
END //

-- The VIC90 of the interaction and the patient's VIC90 just before it, latest first.
CREATE OR REPLACE PROCEDURE rm.GetLatestVIC90Interactions(IN Username VARCHAR(100), IN InteractionID INT, IN PatientID INT)
BEGIN
  SELECT v.AverageCode, v.AverageTherapyHoursPerDay, v.Best30StartDate, v.Best30EndDate, v.Best30CompliantDays,
         v.CompliantDays, v.DaysWithUsage, i.InteractionTime, v.VIC90Code, v.StartDate, v.EndDate,
         v.ProvidedBy, v.RecordedBy, v.RangeAchieved
  FROM dbo.ComplianceVIC90 v
  JOIN dbo.Interaction i ON i.InteractionID = v.InteractionID
  JOIN dbo.Interaction cur ON cur.InteractionID = InteractionID
  WHERE i.PatientID = PatientID
    AND (i.InteractionTime < cur.InteractionTime
         OR (i.InteractionTime = cur.InteractionTime AND i.InteractionID <= cur.InteractionID))
  ORDER BY i.InteractionTime DESC, i.InteractionID DESC
  LIMIT 2;
END //

CREATE OR REPLACE PROCEDURE rm.GetESSQuestionnaires(IN Username VARCHAR(100), IN InteractionID INT)
BEGIN
  SELECT i.InteractionTime, c.Title AS CreatedByTitle, c.FirstName AS CreatedByFirstName, c.LastName AS CreatedByLastName,
         q.Q1, q.Q2, q.Q3, q.Q4, q.Q5, q.Q6, q.Q7, q.Q8
  FROM dbo.ESSQuestionnaire q
  JOIN dbo.Interaction i ON i.InteractionID = q.InteractionID
  LEFT JOIN dbo.Person c ON c.PersonID = i.CreatedBy
  WHERE q.InteractionID = InteractionID;
END //

CREATE OR REPLACE PROCEDURE rm.GetFOSQuestionnaires(IN Username VARCHAR(100), IN InteractionID INT)
BEGIN
  SELECT i.InteractionTime, c.Title AS CreatedByTitle, c.FirstName AS CreatedByFirstName, c.LastName AS CreatedByLastName,
         q.Q1, q.Q2, q.Q3, q.Q4, q.Q5, q.Q6, q.Q7, q.Q8, q.Q9, q.Q10, q.Q11, q.Q12, q.Q13, q.Q14, q.Q15, q.Q16, q.Q17, q.Q18, q.Q19, q.Q20, q.Q21, q.Q22, q.Q23, q.Q24, q.Q25, q.Q26, q.Q27, q.Q28, q.Q29, q.Q30
  FROM dbo.FOSQQuestionnaire q
  JOIN dbo.Interaction i ON i.InteractionID = q.InteractionID
  LEFT JOIN dbo.Person c ON c.PersonID = i.CreatedBy
  WHERE q.InteractionID = InteractionID;
END //

CREATE OR REPLACE PROCEDURE rm.GetShortFOSQuestionnaires(IN Username VARCHAR(100), IN InteractionID INT)
BEGIN
  SELECT i.InteractionTime, c.Title AS CreatedByTitle, c.FirstName AS CreatedByFirstName, c.LastName AS CreatedByLastName,
         q.Q1, q.Q2, q.Q3, q.Q4, q.Q5, q.Q6, q.Q7, q.Q8, q.Q9, q.Q10
  FROM dbo.ShortFOSQQuestionnaire q
  JOIN dbo.Interaction i ON i.InteractionID = q.InteractionID
  LEFT JOIN dbo.Person c ON c.PersonID = i.CreatedBy
  WHERE q.InteractionID = InteractionID;
END //

CREATE OR REPLACE PROCEDURE rm.GetFollowUpQuestionnaires(IN Username VARCHAR(100), IN InteractionID INT)
BEGIN
  SELECT i.InteractionTime, c.Title AS CreatedByTitle, c.FirstName AS CreatedByFirstName, c.LastName AS CreatedByLastName,
         q.Q1, q.F1, q.Q2, q.F2, q.Q3, q.F3, q.Q4, q.F4, q.Q5, q.F5, q.Q6, q.F6, q.Q7, q.F7, q.Q8, q.F8, q.Q9, q.F9, q.Q10, q.F10, q.Q11, q.F11, q.Q12, q.F12
  FROM dbo.FollowUpQuestionnaire q
  JOIN dbo.Interaction i ON i.InteractionID = q.InteractionID
  LEFT JOIN dbo.Person c ON c.PersonID = i.CreatedBy
  WHERE q.InteractionID = InteractionID;
END //

-- One row per answered question, in the template's question order.
CREATE OR REPLACE PROCEDURE GetCustomQuestionnaireResponsesByInteractionID(IN InteractionID INT)
BEGIN
  SELECT t.TemplateName, t.TemplateVersion, i.InteractionTime, c.Title AS CreatedByTitle, c.FirstName AS CreatedByFirstName, c.LastName AS CreatedByLastName,
         q.QuestionOrderID, q.IsRequired, r.Response, q.QuestionText
  FROM CustomQuestionnaireResponse r
  JOIN CustomQuestionnaireQuestion q ON q.QuestionID = r.QuestionID
  JOIN CustomQuestionnaireTemplate t ON t.QuestionnaireTemplateID = q.QuestionnaireTemplateID
  JOIN Interaction i ON i.InteractionID = r.InteractionID
  LEFT JOIN Person c ON c.PersonID = i.CreatedBy
  WHERE r.InteractionID = InteractionID
  ORDER BY q.QuestionOrderID, q.QuestionID;
END //

-- The template's questions with no response, for a blank form.
CREATE OR REPLACE PROCEDURE GetCustomQuestionnaireByTemplateIDForPatient(IN QuestionnaireTemplateID INT)
BEGIN
  SELECT t.TemplateName, t.TemplateVersion, q.QuestionOrderID, q.IsRequired,
         CAST(NULL AS CHAR) AS Response, q.QuestionText
  FROM CustomQuestionnaireTemplate t
  JOIN CustomQuestionnaireQuestion q ON q.QuestionnaireTemplateID = t.QuestionnaireTemplateID
  WHERE t.QuestionnaireTemplateID = QuestionnaireTemplateID
  ORDER BY q.QuestionOrderID, q.QuestionID;
END //

CREATE OR REPLACE PROCEDURE GetDeviceStatusAuditLogByTicketNumber(IN TicketNumber VARCHAR(50))
BEGIN
  SELECT a.CountryID, a.CurrentEnabledState, a.CurrentRxRemotelyState, a.CurrentRxToCardState, a.DateCreated,
         a.PreviousEnabledState, a.PreviousRxRemotelyState, a.PreviousRxToCardState, a.Username, a.DeviceCode
  FROM DeviceStatusAuditLog a
  WHERE a.TicketNumber = TicketNumber
  ORDER BY a.DateCreated, a.DeviceStatusAuditLogID;
END //

-- The interaction's contacts, first recorded first; the creator is the interaction's.
CREATE OR REPLACE PROCEDURE rm.GetContactsByInteraction(IN Username VARCHAR(100), IN PatientID INT, IN InteractionID INT)
BEGIN
  SELECT pc.ContactDate, pc.ContactTypeDescription AS PatientContactTypeDescription,
         pc.ReasonDescription AS Description, pc.Notes,
         c.FirstName AS CreatedByFirstName, c.LastName AS CreatedByLastName, c.Title AS CreatedByTitle
  FROM dbo.PatientContact pc
  JOIN dbo.Interaction i ON i.InteractionID = pc.InteractionID
  LEFT JOIN dbo.Person c ON c.PersonID = i.CreatedBy
  WHERE pc.InteractionID = InteractionID AND i.PatientID = PatientID
  ORDER BY pc.PatientContactID;
END //

-- The equipment of the interaction handed out as the given inventory type, with the item's own type.
CREATE OR REPLACE PROCEDURE GetEquipmentPrescriptionByInteractionID(IN Username VARCHAR(100), IN InteractionID INT,
                                                                    IN EquipmentTypeID TINYINT UNSIGNED)
BEGIN
  SELECT e.EquipmentTypeID AS EquipmentTypeId, e.Description, e.SerialNumber, e.Comments,
         i.InteractionTime, i.CreatedBy
  FROM EquipmentPrescription e
  JOIN Interaction i ON i.InteractionID = e.InteractionID
  WHERE e.InteractionID = InteractionID AND e.InventoryTypeID = EquipmentTypeID
  ORDER BY e.EquipmentPrescriptionID;
END //

CREATE OR REPLACE PROCEDURE rm.GetMaskReplacementMonths(IN PatientID INT, OUT MaskReplacementMonths INT)
BEGIN
  SELECT p.MaskReplacementMonths INTO MaskReplacementMonths FROM dbo.Patient p WHERE p.PatientID = PatientID;
END //

-- The first and last session of the interaction's download and whether it is suspect; for an
-- interaction with no download all three stay null.
CREATE OR REPLACE PROCEDURE GetDownloadEndPointsByInteractionID(IN InteractionID INT, OUT Suspect BOOLEAN,
                                                                OUT FirstSessionTime DATETIME, OUT LastSessionTime DATETIME)
BEGIN
  SELECT MAX(d.Suspect), MAX(d.FirstSessionTime), MAX(d.LastSessionTime)
    INTO Suspect, FirstSessionTime, LastSessionTime
  FROM TherapyDownload d
  WHERE d.InteractionID = InteractionID;
END //

DELIMITER ;

-- A device prescription, tagged with the Prescribe (Device Rx) interaction that realized it
-- (the interaction gives the patient, the time and the creator).
CREATE TABLE IF NOT EXISTS DeviceRx (
  InteractionID INT NOT NULL PRIMARY KEY,
  Device VARCHAR(50) NOT NULL,
  ModelNumber VARCHAR(50) NULL,
  CircuitType VARCHAR(50) NOT NULL,
  PrescribedBy INT NULL,
  PrescriptionTypeID INT NOT NULL DEFAULT 0,
  RxStateID INT NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS DeviceRxSetting (
  InteractionID INT NOT NULL,
  SettingName VARCHAR(50) NOT NULL,
  SettingValue VARCHAR(50) NULL,
  PRIMARY KEY (InteractionID, SettingName)
);

-- One performance check code a device sent, tagged with its interaction.
CREATE TABLE IF NOT EXISTS PerformanceCheckCode (
  InteractionID INT NOT NULL,
  CodeID TINYINT UNSIGNED NOT NULL,
  SequenceNumber TINYINT UNSIGNED NOT NULL,
  RawData VARBINARY(255) NOT NULL,
  ObfuscatedStringData VARCHAR(255) NULL,
  PRIMARY KEY (InteractionID, CodeID)
);

-- An interaction that sent messages to a patient's device, or cleared them.
CREATE TABLE IF NOT EXISTS PatientMessageInteraction (
  InteractionID INT NOT NULL PRIMARY KEY,
  DeliveryStatus INT NOT NULL DEFAULT 0,
  ClearFactoryMessages BOOLEAN NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS PatientMessage (
  InteractionID INT NOT NULL,
  MessageID INT NOT NULL,
  MessageTypeID INT NOT NULL,
  MessageStateID INT NOT NULL DEFAULT 0,
  MessageText VARCHAR(500) NULL,
  PreemptiveMessage BOOLEAN NOT NULL DEFAULT 0,
  EffectiveDate DATETIME NOT NULL,
  ExpectedEndDate DATETIME NULL,
  RecurrenceCount INT NOT NULL DEFAULT 0,
  RecurrenceInterval INT NOT NULL DEFAULT 0,
  PRIMARY KEY (InteractionID, MessageID)
);

-- An order received over HL7, linked to the interaction that recorded it.
CREATE TABLE IF NOT EXISTS HL7Order (
  OrderID INT NOT NULL PRIMARY KEY,
  InteractionID INT NULL,
  OrderNumber VARCHAR(50) NULL,
  Active BOOLEAN NOT NULL DEFAULT 1,
  UnitModeID INT NOT NULL DEFAULT 0,
  UnitModeGroupID INT NOT NULL DEFAULT 0,
  DeviceID INT NOT NULL DEFAULT 0,
  EffectiveTime DATETIME NOT NULL,
  TransactionTime DATETIME NOT NULL,
  Location VARCHAR(100) NULL,
  PatientClass VARCHAR(20) NULL,
  KEY (InteractionID)
);

-- Patient details beyond the demographics.
CREATE TABLE IF NOT EXISTS SleepLab (
  SleepLabID INT NOT NULL PRIMARY KEY,
  Name VARCHAR(100) NULL
);

-- An insurance provider's plan, with its contact.
CREATE TABLE IF NOT EXISTS InsuranceProvider (
  ProviderID INT NOT NULL PRIMARY KEY,
  ProviderName VARCHAR(100) NULL,
  PlanName VARCHAR(100) NULL,
  ContactName VARCHAR(100) NULL,
  Address1 VARCHAR(100) NULL,
  Address2 VARCHAR(100) NULL,
  City VARCHAR(50) NULL,
  State VARCHAR(50) NULL,
  PostalCode VARCHAR(20) NULL,
  Country VARCHAR(50) NULL,
  Phone VARCHAR(30) NULL,
  Fax VARCHAR(30) NULL,
  Email VARCHAR(100) NULL
);

-- A patient's policies: PolicyOrder 1 is the first (primary), 2 the second.
CREATE TABLE IF NOT EXISTS InsurancePolicy (
  PatientID INT NOT NULL,
  PolicyOrder TINYINT UNSIGNED NOT NULL,
  ProviderID INT NOT NULL DEFAULT 0,
  GroupID VARCHAR(50) NULL,
  HolderName VARCHAR(100) NULL,
  PolicyID VARCHAR(50) NULL,
  RelationshipToHolder VARCHAR(50) NULL,
  PRIMARY KEY (PatientID, PolicyOrder)
);

DELIMITER //

-- The prescription tagged with the interaction, then its settings.
CREATE OR REPLACE PROCEDURE GetDeviceRxRows(IN RxInteractionID INT)
BEGIN
  SELECT i.PatientID, r.Device, r.ModelNumber, r.CircuitType, i.InteractionTime, i.CreatedBy,
         r.PrescribedBy, r.PrescriptionTypeID, r.RxStateID
  FROM DeviceRx r
  JOIN Interaction i ON i.InteractionID = r.InteractionID
  WHERE r.InteractionID = RxInteractionID;
  SELECT s.SettingName, s.SettingValue
  FROM DeviceRxSetting s
  WHERE s.InteractionID = RxInteractionID
  ORDER BY s.SettingName;
END //

CREATE OR REPLACE PROCEDURE GetDeviceRxByInteractionID(IN InteractionID INT)
BEGIN
  CALL GetDeviceRxRows(InteractionID);
END //

-- The patient's latest prescription.
CREATE OR REPLACE PROCEDURE GetDeviceRxByPatientID(IN PatientID INT)
BEGIN
  CALL GetDeviceRxRows((SELECT r.InteractionID FROM DeviceRx r
                        JOIN Interaction i ON i.InteractionID = r.InteractionID
                        WHERE i.PatientID = PatientID
                        ORDER BY i.InteractionTime DESC, r.InteractionID DESC LIMIT 1));
END //

-- The patient's prescription in force at the (UTC) date: the latest one realized by then.
CREATE OR REPLACE PROCEDURE GetDeviceRxByDate(IN PatientID INT, IN RxDate DATETIME)
BEGIN
  CALL GetDeviceRxRows((SELECT r.InteractionID FROM DeviceRx r
                        JOIN Interaction i ON i.InteractionID = r.InteractionID
                        WHERE i.PatientID = PatientID AND i.InteractionTime <= RxDate
                        ORDER BY i.InteractionTime DESC, r.InteractionID DESC LIMIT 1));
END //

CREATE OR REPLACE PROCEDURE GetDevicePerformanceCheckByInteractionID(IN InteractionID INT, OUT InteractionTime DATETIME, OUT CreatedBy INT)
BEGIN
  SET InteractionTime = (SELECT i.InteractionTime FROM Interaction i WHERE i.InteractionID = InteractionID);
  SET CreatedBy = (SELECT i.CreatedBy FROM Interaction i WHERE i.InteractionID = InteractionID);
  SELECT c.CodeID, c.SequenceNumber, c.RawData, c.ObfuscatedStringData
  FROM PerformanceCheckCode c
  WHERE c.InteractionID = InteractionID
  ORDER BY c.SequenceNumber, c.CodeID;
END //

CREATE OR REPLACE PROCEDURE GetPatientMessagesInteraction(IN InteractionID INT)
BEGIN
  SELECT i.InteractionID, i.PatientID, i.CreatedBy, i.InteractionTime, m.DeliveryStatus, m.ClearFactoryMessages
  FROM Interaction i
  JOIN PatientMessageInteraction m ON m.InteractionID = i.InteractionID
  WHERE i.InteractionID = InteractionID;
END //

CREATE OR REPLACE PROCEDURE GetPatientMessages(IN InteractionID INT)
BEGIN
  SELECT m.MessageID, m.MessageTypeID, m.MessageStateID, m.MessageText, m.PreemptiveMessage,
         m.EffectiveDate, m.ExpectedEndDate, m.RecurrenceCount, m.RecurrenceInterval
  FROM PatientMessage m
  WHERE m.InteractionID = InteractionID
  ORDER BY m.EffectiveDate, m.MessageID;
END //

CREATE OR REPLACE PROCEDURE GetPatientTimeZone(IN PatientID INT)
BEGIN
  SELECT p.TimeZone FROM Patient p WHERE p.PatientID = PatientID;
END //

CREATE OR REPLACE PROCEDURE GetHL7Order(IN OrderID INT)
BEGIN
  SELECT o.OrderID, o.OrderNumber, o.Active, o.UnitModeID, o.UnitModeGroupID, o.DeviceID,
         o.EffectiveTime, o.TransactionTime, o.Location, o.PatientClass
  FROM HL7Order o
  WHERE o.OrderID = OrderID;
END //

CREATE OR REPLACE PROCEDURE GetHL7OrderIDByInteraction(IN InteractionID INT)
BEGIN
  SELECT o.OrderID FROM HL7Order o WHERE o.InteractionID = InteractionID;
END //

-- The patient with the people and lab linked to them, then their policies.
CREATE OR REPLACE PROCEDURE GetPatientDetail(IN PatientID INT)
BEGIN
  SELECT p.PCPID, pcp.FirstName AS PCPFirstName, pcp.LastName AS PCPLastName, pcp.Title AS PCPTitle,
         p.SleepDrID, sd.FirstName AS SleepDrFirstName, sd.LastName AS SleepDrLastName, sd.Title AS SleepDrTitle,
         p.ClinicianID, c.FirstName AS ClinicianFirstName, c.LastName AS ClinicianLastName, c.Title AS ClinicianTitle,
         p.SleepLabID, l.Name AS SleepLabName, p.BestTimeToContact, p.GenderID, p.MaritalStatusID, p.PreferredContactMethodID
  FROM Patient p
  LEFT JOIN Person pcp ON pcp.PersonID = p.PCPID
  LEFT JOIN Person sd ON sd.PersonID = p.SleepDrID
  LEFT JOIN Person c ON c.PersonID = p.ClinicianID
  LEFT JOIN SleepLab l ON l.SleepLabID = p.SleepLabID
  WHERE p.PatientID = PatientID;
  SELECT ip.PolicyOrder, ip.ProviderID, ip.GroupID, ip.HolderName, ip.PolicyID, ip.RelationshipToHolder
  FROM InsurancePolicy ip
  WHERE ip.PatientID = PatientID
  ORDER BY ip.PolicyOrder;
END //

CREATE OR REPLACE PROCEDURE GetInsuranceProvider(IN ProviderID INT)
BEGIN
  SELECT v.ProviderID, v.ProviderName, v.PlanName, v.ContactName, v.Address1, v.Address2, v.City,
         v.State, v.PostalCode, v.Country, v.Phone, v.Fax, v.Email
  FROM InsuranceProvider v
  WHERE v.ProviderID = ProviderID;
END //

CREATE OR REPLACE PROCEDURE GetPhysician(IN PersonID INT)
BEGIN
  SELECT pp.PersonID, pp.FirstName, pp.LastName, pp.Title, pp.Address1, pp.Address2, pp.City,
         pp.State, pp.PostalCode, pp.Country, pp.HomePhone, pp.WorkPhone, pp.Email, pp.Fax,
         ph.GroupPractice, ph.HospitalAffiliation, ph.SpecialityDesc, ph.UniquePhysicianID
  FROM Person pp
  LEFT JOIN Physician ph ON ph.PhysicianID = pp.PersonID
  WHERE pp.PersonID = PersonID;
END //

DELIMITER ;

-- A patient's therapy usage on one day.
CREATE TABLE IF NOT EXISTS DailyTherapyUsage (
  PatientID INT NOT NULL,
  UsageDate DATE NOT NULL,
  UsageMinutes INT NOT NULL DEFAULT 0,
  PRIMARY KEY (PatientID, UsageDate)
);

-- A person who signs in, with the company and office they work for.
CREATE TABLE IF NOT EXISTS UserAccount (
  UserID INT NOT NULL PRIMARY KEY,
  CompanyID INT NOT NULL,
  OfficeID INT NOT NULL,
  Username VARCHAR(100) NOT NULL,
  Active BOOLEAN NOT NULL DEFAULT 1,
  KEY (CompanyID)
);

CREATE TABLE IF NOT EXISTS AuditLog (
  AuditLogID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  UserActionID INT NOT NULL,
  CompanyID INT NOT NULL,
  OfficeID INT NOT NULL,
  UserID INT NOT NULL,
  PatientID INT NOT NULL,
  Details VARCHAR(1000) NULL,
  AuditTime DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

DELIMITER //

CREATE OR REPLACE PROCEDURE InsertAuditLog(IN UserActionID INT, IN CompanyID INT, IN OfficeID INT, IN UserID INT,
                                           IN PatientID INT, IN Details VARCHAR(1000))
BEGIN
  INSERT INTO AuditLog (UserActionID, CompanyID, OfficeID, UserID, PatientID, Details)
  VALUES (UserActionID, CompanyID, OfficeID, UserID, PatientID, Details);
END //

CREATE OR REPLACE PROCEDURE GetOfficeByID(IN OfficeID INT)
BEGIN
  SELECT o.Name, o.Address1, o.Address2, o.City, o.State, o.PostalCode, o.Country
  FROM Office o
  WHERE o.OfficeID = OfficeID;
END //

CREATE OR REPLACE PROCEDURE GetOfficeIdByPersonId(IN PersonID INT)
BEGIN
  SELECT u.OfficeID FROM UserAccount u WHERE u.UserID = PersonID;
END //

-- The company's patients in the offices (a comma-separated list) with their current mask,
-- humidifier and device mode; FilterBy and IncludeInactive are SQL conditions on these columns,
-- appended as given. With IncludePatientSetupDate, only patients set up between the two dates.
-- Ordered by office, then by the column of the OrderBy group.
CREATE OR REPLACE PROCEDURE GetCrossPatientData(IN Username VARCHAR(100), IN CompanyID INT, IN Offices TEXT,
                                                IN FilterBy VARCHAR(1000), IN IncludeInactive VARCHAR(100),
                                                IN OrderBy VARCHAR(50), IN IncludePatientSetupDate BOOLEAN,
                                                IN PatientSetupDateStart DATETIME, IN PatientSetupDateEnd DATETIME)
BEGIN
  PREPARE crossPatient FROM CONCAT(
    'SELECT cp.* FROM (',
    ' SELECT p.PatientID, p.PatientUUID, p.GovernmentID, pp.FirstName, pp.LastName,',
    '  p.OfficeID AS PrimaryClinicianOfficeID, p.ClinicianID, p.SleepDrID, p.SleepLabID, p.Active,',
    '  p.SetupDate AS PatientSetupDate,',
    '  (SELECT MIN(r.InteractionTime) FROM Interaction r WHERE r.PatientID = p.PatientID AND r.InteractionTypeID = 1) AS RxIssuedOnDate,',
    '  (SELECT ip.ProviderID FROM InsurancePolicy ip WHERE ip.PatientID = p.PatientID AND ip.PolicyOrder = 1) AS InsuranceProviderID1,',
    '  (SELECT ip.ProviderID FROM InsurancePolicy ip WHERE ip.PatientID = p.PatientID AND ip.PolicyOrder = 2) AS InsuranceProviderID2,',
    '  (SELECT d.TherapyMode FROM TherapyDownload d JOIN Interaction di ON di.InteractionID = d.InteractionID',
    '   WHERE d.PatientID = p.PatientID ORDER BY di.InteractionTime DESC, d.InteractionID DESC LIMIT 1) AS DeviceMode,',
    '  (SELECT m.Description FROM MaskPrescription m WHERE m.PatientID = p.PatientID',
    '   ORDER BY m.PrescriptionDate DESC, m.MaskPrescriptionID DESC LIMIT 1) AS Mask,',
    '  (SELECT e.Description FROM EquipmentPrescription e JOIN Interaction ei ON ei.InteractionID = e.InteractionID',
    '   WHERE ei.PatientID = p.PatientID AND e.EquipmentTypeID = 5',
    '   ORDER BY ei.InteractionTime DESC, e.EquipmentPrescriptionID DESC LIMIT 1) AS Humidifier,',
    '  '''' AS NoGroup',
    ' FROM Patient p JOIN Person pp ON pp.PersonID = p.PatientID',
    ' WHERE p.CompanyID = ? AND FIND_IN_SET(p.OfficeID, ?)) cp',
    ' WHERE (NOT ? OR cp.PatientSetupDate BETWEEN ? AND ?)', FilterBy, IncludeInactive,
    ' ORDER BY cp.PrimaryClinicianOfficeID, CASE ? WHEN ''PatientInterface'' THEN cp.Mask',
    '  WHEN ''HumidifierType'' THEN cp.Humidifier WHEN ''NoGroups'' THEN cp.NoGroup ELSE cp.DeviceMode END, cp.PatientID');
  EXECUTE crossPatient USING CompanyID, Offices, IncludePatientSetupDate, PatientSetupDateStart, PatientSetupDateEnd, OrderBy;
  DEALLOCATE PREPARE crossPatient;
END //

CREATE OR REPLACE PROCEDURE GetCrossPatientPhonedInComplianceData(IN UserName VARCHAR(100), IN CompanyID INT, IN Offices TEXT,
                                                                  IN FilterBy VARCHAR(1000), IN IncludeInactive VARCHAR(100),
                                                                  IN OrderBy VARCHAR(50))
BEGIN
  CALL GetCrossPatientData(UserName, CompanyID, Offices, FilterBy, IncludeInactive, OrderBy, FALSE, NULL, NULL);
END //

-- Per patient of the list (comma-separated ids) of the company: the days with usage between the
-- dates (every day with ProcessAllData), the average hours a day and the percent of those days
-- whose usage reaches MinutesPerDay.
CREATE OR REPLACE PROCEDURE GetCrossPatientStatistics(IN CompanyID INT, IN PatientIDs TEXT, IN StartTime DATETIME,
                                                      IN EndTime DATETIME, IN MinutesPerDay INT, IN ProcessAllData BOOLEAN)
BEGIN
  DROP TEMPORARY TABLE IF EXISTS CrossPatientStatistics;
  CREATE TEMPORARY TABLE CrossPatientStatistics (
    PatientID INT NOT NULL PRIMARY KEY,
    TotalDays INT NOT NULL,
    AvgHoursUse FLOAT NOT NULL,
    PercentCompliant FLOAT NOT NULL
  );
  INSERT INTO CrossPatientStatistics
  SELECT p.PatientID, COUNT(u.UsageDate),
         COALESCE(SUM(u.UsageMinutes) / 60 / COUNT(u.UsageDate), 0),
         COALESCE(SUM(u.UsageMinutes >= MinutesPerDay) * 100 / COUNT(u.UsageDate), 0)
  FROM Patient p
  LEFT JOIN DailyTherapyUsage u ON u.PatientID = p.PatientID
    AND (ProcessAllData OR u.UsageDate BETWEEN DATE(StartTime) AND DATE(EndTime))
  WHERE p.CompanyID = CompanyID AND FIND_IN_SET(p.PatientID, PatientIDs)
  GROUP BY p.PatientID;
  SELECT s.PatientID, s.TotalDays, s.AvgHoursUse, s.PercentCompliant FROM CrossPatientStatistics s;
  DROP TEMPORARY TABLE CrossPatientStatistics;
END //

-- The phone-in records of the listed patients (comma-separated ids) of the company taken between
-- the dates.
CREATE OR REPLACE PROCEDURE GetCrossPatientPhonedInComplianceStatistics(IN UserName VARCHAR(100), IN CompanyID INT,
                                                                        IN PatientIDs TEXT, IN StartTime DATETIME,
                                                                        IN EndTime DATETIME)
BEGIN
  SELECT pc.PhoneInComplianceID, i.PatientID, pc.InteractionID, i.InteractionTime, pc.TotalTherapyHours,
         pc.TotalSessions4Hours, pc.Checksum, pc.HumidifierSettings, pc.TotalBlowerHours, pc.TherapyStartDate,
         pc.Sessions4HoursIn30Days, pc.Sessions4HoursIn7Days, pc.TherapyHours30DayAvg, pc.TherapyHours7DayAvg
  FROM PhoneInCompliance pc
  JOIN Interaction i ON i.InteractionID = pc.InteractionID
  JOIN Patient p ON p.PatientID = i.PatientID
  WHERE p.CompanyID = CompanyID AND FIND_IN_SET(i.PatientID, PatientIDs)
    AND i.InteractionTime BETWEEN StartTime AND EndTime
  ORDER BY i.PatientID, i.InteractionTime, pc.PhoneInComplianceID;
END //

-- The company's patients with a replacement period and a mask prescription, with the last one.
CREATE OR REPLACE PROCEDURE GetMaskReplacementCandidates(IN CompanyID INT)
BEGIN
  SELECT m.InteractionID, m.PrescriptionDate, m.Description, p.MaskReplacementMonths,
         ins.ProviderName, ins.PlanName, c.Title AS ClinicianTitle, c.FirstName AS ClinicianFirstName,
         c.LastName AS ClinicianLastName, pp.Email, pp.HomePhone, pp.PostalCode, pp.State, pp.City,
         pp.Address1, pp.Address2, pp.LastName, pp.FirstName, p.Active
  FROM Patient p
  JOIN Person pp ON pp.PersonID = p.PatientID
  JOIN MaskPrescription m ON m.MaskPrescriptionID =
       (SELECT l.MaskPrescriptionID FROM MaskPrescription l WHERE l.PatientID = p.PatientID
        ORDER BY l.PrescriptionDate DESC, l.MaskPrescriptionID DESC LIMIT 1)
  LEFT JOIN InsurancePolicy ip ON ip.PatientID = p.PatientID AND ip.PolicyOrder = 1
  LEFT JOIN InsuranceProvider ins ON ins.ProviderID = ip.ProviderID
  LEFT JOIN Person c ON c.PersonID = p.ClinicianID
  WHERE p.CompanyID = CompanyID AND p.MaskReplacementMonths > 0
  ORDER BY DATE_ADD(m.PrescriptionDate, INTERVAL p.MaskReplacementMonths * 30 DAY), p.PatientID;
END //

-- Every patient of the company with their people, plans, current equipment and last interaction.
CREATE OR REPLACE PROCEDURE GetFullDemographics(IN CompanyID INT)
BEGIN
  SELECT p.PatientUUID, pp.FirstName, pp.MiddleName, pp.LastName, p.BirthDate, p.SetupDate,
         pp.Address1, pp.Address2, pp.City, pp.State, pp.PostalCode, pp.Country, pp.HomePhone, pp.WorkPhone,
         pp.AlternatePhone, pp.Fax, pp.Email, p.BestTimeToContact, p.GovernmentID,
         ins1.ProviderName AS PrimaryInsuranceProvider, ins1.PlanName AS PrimaryInsurancePlan,
         ins2.ProviderName AS SecondaryInsuranceProvider, ins2.PlanName AS SecondaryInsurancePlan,
         o.Name AS DMEOffice, c.FirstName AS ClinicianFirstName, c.LastName AS ClinicianLastName, c.Title AS ClinicianTitle,
         pcp.FirstName AS PCPFirstName, pcp.LastName AS PCPLastName, pcp.Title AS PCPTitle,
         sd.FirstName AS SleepDrFirstName, sd.LastName AS SleepDrLastName, sd.Title AS SleepDrTitle,
         sl.Name AS SleepLabName,
         (SELECT d.TherapyMode FROM TherapyDownload d JOIN Interaction di ON di.InteractionID = d.InteractionID
          WHERE d.PatientID = p.PatientID ORDER BY di.InteractionTime DESC, d.InteractionID DESC LIMIT 1) AS TherapyMode,
         (SELECT d.DeviceDescription FROM TherapyDownload d JOIN Interaction di ON di.InteractionID = d.InteractionID
          WHERE d.PatientID = p.PatientID ORDER BY di.InteractionTime DESC, d.InteractionID DESC LIMIT 1) AS TherapyDevice,
         (SELECT MIN(d.FirstSessionTime) FROM TherapyDownload d WHERE d.PatientID = p.PatientID) AS ComplianceDataStart,
         m.Description AS Mask, m.PrescriptionDate AS MaskRxDate,
         h.Description AS Humidifier, hi.InteractionTime AS HumidifierRxDate,
         p.Active, li.InteractionTime AS LastInteractionDate, li.InteractionTypeID AS LastInteractionType
  FROM Patient p
  JOIN Person pp ON pp.PersonID = p.PatientID
  LEFT JOIN InsurancePolicy ip1 ON ip1.PatientID = p.PatientID AND ip1.PolicyOrder = 1
  LEFT JOIN InsuranceProvider ins1 ON ins1.ProviderID = ip1.ProviderID
  LEFT JOIN InsurancePolicy ip2 ON ip2.PatientID = p.PatientID AND ip2.PolicyOrder = 2
  LEFT JOIN InsuranceProvider ins2 ON ins2.ProviderID = ip2.ProviderID
  LEFT JOIN Office o ON o.OfficeID = p.OfficeID
  LEFT JOIN Person c ON c.PersonID = p.ClinicianID
  LEFT JOIN Person pcp ON pcp.PersonID = p.PCPID
  LEFT JOIN Person sd ON sd.PersonID = p.SleepDrID
  LEFT JOIN SleepLab sl ON sl.SleepLabID = p.SleepLabID
  LEFT JOIN MaskPrescription m ON m.MaskPrescriptionID =
       (SELECT l.MaskPrescriptionID FROM MaskPrescription l WHERE l.PatientID = p.PatientID
        ORDER BY l.PrescriptionDate DESC, l.MaskPrescriptionID DESC LIMIT 1)
  LEFT JOIN EquipmentPrescription h ON h.EquipmentPrescriptionID =
       (SELECT e.EquipmentPrescriptionID FROM EquipmentPrescription e JOIN Interaction ei ON ei.InteractionID = e.InteractionID
        WHERE ei.PatientID = p.PatientID AND e.EquipmentTypeID = 5
        ORDER BY ei.InteractionTime DESC, e.EquipmentPrescriptionID DESC LIMIT 1)
  LEFT JOIN Interaction hi ON hi.InteractionID = h.InteractionID
  LEFT JOIN Interaction li ON li.InteractionID =
       (SELECT l.InteractionID FROM Interaction l WHERE l.PatientID = p.PatientID
        ORDER BY l.InteractionTime DESC, l.InteractionID DESC LIMIT 1)
  WHERE p.CompanyID = CompanyID
  ORDER BY pp.LastName, pp.FirstName, p.PatientID;
END //

-- The equipment the company's offices (comma-separated ids) handed out between the dates, of the
-- equipment types asked (comma-separated ids); with CurrentPrescription only each patient's
-- latest item of a type. The patient is shown by NHS (government) number or facility patient id.
CREATE OR REPLACE PROCEDURE GetDispensingReport(IN CompanyID INT, IN StartDate DATETIME, IN EndDate DATETIME,
                                                IN Offices TEXT, IN EquipmentTypes TEXT,
                                                IN CurrentPrescription BOOLEAN, IN UseNHSNumber BOOLEAN)
BEGIN
  SELECT d.Office, d.`Equipment Type`, d.Patient, d.Description, d.`Serial Number`, d.Dispensed,
         COUNT(*) OVER (PARTITION BY d.OfficeID, d.EquipmentTypeID) AS `Office Type Count`
  FROM (
    SELECT o.OfficeID, o.Name AS Office, e.EquipmentTypeID,
           ELT(e.EquipmentTypeID, 'PAP', 'ET', 'Management', 'Mask', 'Humidifier', 'HeatedTubing', 'Manual') AS `Equipment Type`,
           IF(UseNHSNumber, p.GovernmentID, p.PatientUUID) AS Patient, e.Description, e.SerialNumber AS `Serial Number`,
           DATE_FORMAT(i.InteractionTime, '%Y-%m-%d') AS Dispensed, i.InteractionTime, e.EquipmentPrescriptionID,
           ROW_NUMBER() OVER (PARTITION BY p.PatientID, e.EquipmentTypeID
                              ORDER BY i.InteractionTime DESC, e.EquipmentPrescriptionID DESC) AS Recency
    FROM EquipmentPrescription e
    JOIN Interaction i ON i.InteractionID = e.InteractionID
    JOIN Patient p ON p.PatientID = i.PatientID
    JOIN Office o ON o.OfficeID = p.OfficeID
    WHERE p.CompanyID = CompanyID AND FIND_IN_SET(p.OfficeID, Offices) AND FIND_IN_SET(e.EquipmentTypeID, EquipmentTypes)
  ) d
  WHERE d.InteractionTime BETWEEN StartDate AND EndDate AND (NOT CurrentPrescription OR d.Recency = 1)
  ORDER BY d.Office, d.OfficeID, d.EquipmentTypeID, d.InteractionTime, d.EquipmentPrescriptionID;
END //

CREATE OR REPLACE PROCEDURE GetCompanyUsers(IN CompanyID INT)
BEGIN
  SELECT u.Username, pp.Title, pp.FirstName AS `First Name`, pp.LastName AS `Last Name`, o.Name AS Office,
         IF(u.Active, 'Yes', 'No') AS Active
  FROM UserAccount u
  JOIN Person pp ON pp.PersonID = u.UserID
  LEFT JOIN Office o ON o.OfficeID = u.OfficeID
  WHERE u.CompanyID = CompanyID
  ORDER BY pp.LastName, pp.FirstName, u.Username;
END //

-- The company's active patients with a government id and their therapy usage: the days with
-- usage and the hours in all.
CREATE OR REPLACE PROCEDURE GetCNAMBillingReport(IN CompanyID INT)
BEGIN
  SELECT p.GovernmentID AS `Government ID`, pp.LastName AS `Last Name`, pp.FirstName AS `First Name`,
         COUNT(CASE WHEN u.UsageMinutes > 0 THEN 1 END) AS `Days Used`,
         ROUND(COALESCE(SUM(u.UsageMinutes), 0) / 60, 2) AS Hours
  FROM Patient p
  JOIN Person pp ON pp.PersonID = p.PatientID
  LEFT JOIN DailyTherapyUsage u ON u.PatientID = p.PatientID
  WHERE p.CompanyID = CompanyID AND p.Active AND p.GovernmentID <> ''
  GROUP BY p.PatientID, p.GovernmentID, pp.LastName, pp.FirstName
  ORDER BY pp.LastName, pp.FirstName, p.GovernmentID;
END //

DELIMITER ;

-- A report template; UserName NULL marks a system template every user has.
CREATE TABLE IF NOT EXISTS ReportTemplate (
  TemplateID INT NOT NULL PRIMARY KEY,
  TemplateName VARCHAR(100) NULL,
  RawTemplateName VARCHAR(100) NULL,
  UserName VARCHAR(100) NULL,
  KEY (UserName)
);

CREATE TABLE IF NOT EXISTS ReportTemplateComponent (
  TemplateID INT NOT NULL,
  Component VARCHAR(100) NULL,
  DateSupported BOOLEAN NOT NULL DEFAULT 0,
  ComponentOrder INT NOT NULL,
  SectionType VARCHAR(50) NULL,
  Type VARCHAR(50) NULL,
  KEY (TemplateID)
);

-- The system templates: one per TemplateTypes member under its id, then the two vent templates.
INSERT IGNORE INTO ReportTemplate (TemplateID, TemplateName, RawTemplateName, UserName) VALUES
  (1, 'No Report', 'SystemNoReport', NULL),
  (2, 'Detailed Report', 'SystemDetailedReport', NULL),
  (3, 'Trend Report', 'SystemTrendReport', NULL),
  (4, 'Detailed Report with Histogram', 'SystemDetailedReportWithHistogram', NULL),
  (5, 'Trend Plus Report', 'SystemTrendPlusReport', NULL),
  (6, 'Trend Plus Report with Histogram', 'SystemTrendPlusReportWithHistogram', NULL),
  (7, 'Vent Detailed Report', 'SystemVentDetailedReport', NULL),
  (8, 'Vent Trend Report', 'SystemVentTrendReport', NULL);

DELIMITER //

CREATE OR REPLACE PROCEDURE GetReportTemplateByID(IN TemplateID INT)
BEGIN
  SELECT t.TemplateID, t.TemplateName, t.RawTemplateName FROM ReportTemplate t WHERE t.TemplateID = TemplateID;
  SELECT c.Component, c.DateSupported, c.ComponentOrder, c.SectionType, c.Type
  FROM ReportTemplateComponent c
  WHERE c.TemplateID = TemplateID
  ORDER BY c.ComponentOrder;
END //

CREATE OR REPLACE PROCEDURE GetReportTemplatesByUser(IN UserName VARCHAR(100))
BEGIN
  SELECT t.TemplateID, t.TemplateName, t.RawTemplateName
  FROM ReportTemplate t
  WHERE t.UserName = UserName OR t.UserName IS NULL
  ORDER BY t.TemplateID;
END //

CREATE OR REPLACE PROCEDURE IsPatientStuckInAutoTrial(IN PatientID INT)
BEGIN
  SELECT p.StuckInAutoTrial FROM Patient p WHERE p.PatientID = PatientID;
END //

CREATE OR REPLACE PROCEDURE GetCurrentMaskPrescriptionByPatient(IN PatientID INT)
BEGIN
  SELECT m.Description
  FROM MaskPrescription m
  WHERE m.PatientID = PatientID
  ORDER BY m.PrescriptionDate DESC, m.MaskPrescriptionID DESC
  LIMIT 1;
END //

CREATE OR REPLACE PROCEDURE GetLatestPhoneInComplianceByPatient(IN PatientID INT)
BEGIN
  SELECT i.InteractionTime, c.TherapyStartDate
  FROM PhoneInCompliance c
  JOIN Interaction i ON i.InteractionID = c.InteractionID
  WHERE i.PatientID = PatientID
  ORDER BY i.InteractionTime DESC, c.PhoneInComplianceID DESC
  LIMIT 1;
END //

CREATE OR REPLACE PROCEDURE GetLatestComplianceVICByPatient(IN PatientID INT)
BEGIN
  SELECT i.InteractionTime, c.StartDateFromDevice
  FROM ComplianceVIC c
  JOIN Interaction i ON i.InteractionID = c.InteractionID
  WHERE i.PatientID = PatientID
  ORDER BY i.InteractionTime DESC, i.InteractionID DESC
  LIMIT 1;
END //

CREATE OR REPLACE PROCEDURE GetLatestComplianceVIC90ByPatient(IN PatientID INT)
BEGIN
  SELECT i.InteractionTime, c.StartDate, c.EndDate
  FROM ComplianceVIC90 c
  JOIN Interaction i ON i.InteractionID = c.InteractionID
  WHERE i.PatientID = PatientID
  ORDER BY i.InteractionTime DESC, i.InteractionID DESC
  LIMIT 1;
END //

-- The device of the patient's latest download with sessions between the two UTC times.
CREATE OR REPLACE PROCEDURE GetLastDeviceModel(IN PatientID INT, IN DateBegin DATETIME, IN DateEnd DATETIME)
BEGIN
  SELECT d.DeviceModel, d.DeviceDescription, d.SerialNumber, d.FirmwareVersion
  FROM TherapyDownload d
  WHERE d.PatientID = PatientID AND d.FirstSessionTime < DateEnd AND d.LastSessionTime >= DateBegin
  ORDER BY d.LastSessionTime DESC
  LIMIT 1;
END //

CREATE OR REPLACE PROCEDURE GetDeviceByInteraction(IN InteractionID INT)
BEGIN
  SELECT d.DeviceModel, d.DeviceDescription, d.SerialNumber, d.FirmwareVersion
  FROM TherapyDownload d
  WHERE d.InteractionID = InteractionID;
END //

DELIMITER ;
