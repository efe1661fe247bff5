using System;
using System.Collections.Generic;
using System.IO;
using Encore.DataContainers;
using Encore.DataContainers.Security;
using Encore.SqlServer.Contract;

namespace Encore.BL.Facades
{
    /// <summary>
    /// Business report data of the caller's company.
    /// </summary>
    public class BusinessReportFacade : DALBase
    {
        public static BusinessReportFacade Factory()
        {
            return new BusinessReportFacade();
        }

        public IList<MaskReplacementDetails> GetMaskReplacementCandidates()
        {
            throw new NotImplementedException();
        }

        public IList<FullDemographicsDetails> GetFullDemographics()
        {
            throw new NotImplementedException();
        }

        public MemoryStream GetDispensingReportDetails(string softwareVersion, DateTime startDate, DateTime endDate, List<int> offices, List<EquipmentType> equipmentTypeList, bool currentPrescription, bool useNHSNumberFeature, EncoreIdentity identity)
        {
            throw new NotImplementedException();
        }

        public MemoryStream GetCompanyUserReportDetails(string softwareVersion, EncoreIdentity identity)
        {
            throw new NotImplementedException();
        }
    }
}
