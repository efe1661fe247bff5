-- The example's company 9000, office 9001, clinician 9002, patient 9100 and activation 9200.
REPLACE INTO Office (OfficeID, CompanyID, Name, City) VALUES (9001, 9000, 'Northside Sleep Clinic', 'Springfield');
REPLACE INTO Person (PersonID, Title, FirstName, LastName) VALUES (9002, 'RT', 'Carla', 'Nguyen');
REPLACE INTO Person (PersonID, FirstName, LastName, Address1, City, State, PostalCode, Country)
  VALUES (9100, 'Jonas', 'Berg', '12 Elm Street', 'Springfield', 'IL', '62704', 'UnitedStates');
REPLACE INTO Patient (PatientID, CompanyID, OfficeID, PatientUUID, ClinicianID, LowSaturationThreshold)
  VALUES (9100, 9000, 9001, 'NS-0042', 9002, 86);
REPLACE INTO EntitySetting VALUES (5, 9100, 5, '7');
REPLACE INTO Interaction (InteractionID, PatientID, InteractionTypeID, InteractionTime, CreatedBy)
  VALUES (9200, 9100, 13, '2026-11-02 09:15:00', 9002);
