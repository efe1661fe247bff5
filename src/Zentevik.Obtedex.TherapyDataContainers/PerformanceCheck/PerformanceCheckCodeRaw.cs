using System.Collections.Generic;

namespace Zentevik.Obtedex.TherapyDataContainers.PerformanceCheck
{
    /// <summary>
    /// One performance check code as the device sent it.
    /// </summary>
    public class PerformanceCheckCodeRaw
    {
        /// <summary>
        /// A code with its number, sequence number, raw bytes and obfuscated string.
        /// </summary>
        public PerformanceCheckCodeRaw(byte codeNumber, byte sequenceNumber, List<byte> rawData, string obfuscatedStringData)
        {
            CodeNumber = codeNumber;
            SequenceNumber = sequenceNumber;
            RawData = rawData;
            ObfuscatedStringData = obfuscatedStringData;
        }

        public byte CodeNumber { get; private set; }
        public byte SequenceNumber { get; private set; }
        public List<byte> RawData { get; private set; }
        public string ObfuscatedStringData { get; private set; }
    }
}
