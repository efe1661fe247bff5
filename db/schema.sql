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
-- interaction with no download, now, now and not suspect.
CREATE OR REPLACE PROCEDURE GetDownloadEndPointsByInteractionID(IN InteractionID INT, OUT Suspect BOOLEAN,
                                                                OUT FirstSessionTime DATETIME, OUT LastSessionTime DATETIME)
BEGIN
  DECLARE found INT DEFAULT 0;
  SELECT COUNT(*), MAX(d.Suspect), MAX(d.FirstSessionTime), MAX(d.LastSessionTime)
    INTO found, Suspect, FirstSessionTime, LastSessionTime
  FROM TherapyDownload d
  WHERE d.InteractionID = InteractionID;
  IF found = 0 THEN
    SET Suspect = 0, FirstSessionTime = NOW(), LastSessionTime = FirstSessionTime;
  END IF;
END //

DELIMITER ;
