// Stand-in for the therapy-data summarization engine's waveform loader: it loads no waveform
// samples, and its callers discard it.
using Zentevik.Obtedex.TherapyDataContainers.PTD;

namespace Encore.BL.Summarization.PTD.View
{
    /// <summary>
    /// Stand-in: the waveforms of one day.
    /// </summary>
    public class WaveFormView
    {
        /// <summary>
        /// The waveforms of the given day.
        /// </summary>
        public WaveFormView(EncoreDay day)
        {
        }

        /// <summary>
        /// Loads the day's waveforms; the stand-in loads none.
        /// </summary>
        public void GetWaveforms()
        {
        }

        /// <summary>
        /// Loads the day's waveforms of the interaction; the stand-in loads none.
        /// </summary>
        public void GetWaveforms(int interactionId)
        {
        }

        /// <summary>
        /// Loads the day's waveforms from the device data; the stand-in loads none.
        /// </summary>
        public void GetWaveforms(PatientTherapyDeviceData ptd)
        {
        }
    }
}
