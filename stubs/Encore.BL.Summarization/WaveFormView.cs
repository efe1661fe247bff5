// Stand-in for the therapy-data summarization engine's waveform loader: it records which day and
// which source the waveforms were asked for, and loads no waveform samples.
using Zentevik.Obtedex.TherapyDataContainers.PTD;

namespace Encore.BL.Summarization.PTD.View
{
    /// <summary>
    /// Stand-in: the waveforms of one day.
    /// </summary>
    public class WaveFormView
    {
        public WaveFormView(EncoreDay day)
        {
            Day = day;
        }

        public EncoreDay Day { get; private set; }
        public int InteractionId { get; private set; }
        public PatientTherapyDeviceData Source { get; private set; }

        public void GetWaveforms()
        {
        }

        public void GetWaveforms(int interactionId)
        {
            InteractionId = interactionId;
        }

        public void GetWaveforms(PatientTherapyDeviceData ptd)
        {
            Source = ptd;
        }
    }
}
