// Stand-in for the device-definition rules engine's presentation rules.
using System;
using Encore.DataContainers.Prescription;

namespace Encore.BL.DeviceDefinition.Parser
{
    /// <summary>
    /// Stand-in: applies the presentation rules of a device definition to a prescription.
    /// </summary>
    public class DeviceDefinitionBO
    {
        private readonly DeviceRxData prescription;

        public DeviceDefinitionBO(DeviceRxData prescription, DeviceUIPrescriptionDefinition definition, int settingsIndex, bool forReport)
        {
            this.prescription = prescription;
            DeviceDefinition = definition;
        }

        public DeviceUIPrescriptionDefinition DeviceDefinition { get; private set; }

        public void RunPresentationRules(bool forEditing)
        {
            throw new NotImplementedException();
        }
    }
}
