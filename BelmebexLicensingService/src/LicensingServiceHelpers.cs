using System;
using System.Collections.Generic;
using System.Linq;

namespace Belmebex.LicensingService
{
    /// <summary>
    /// This class contains small functions used by the ESPECS Licensing Service.
    /// Ideally these methods would be in the Dalc's directory, but these methods are needed from within
    /// the service dll and thus the interface must be in this project.
    /// </summary>
    public static class LicensingServiceHelpers
    {
        /// <summary>
        /// Converts an array of bytes into a number that can be used to strip of license library bits.
        /// </summary>
        /// <param name="bytes">The byte array to convert</param>
        /// <param name="length">The number of elements of the array to use.</param>
        /// <returns>An integer to perform binary arithmetic against.</returns>
        public static int ByteArrayToInt(byte[] bytes, int length)
        {
            // The length is capped at the array size, so a length longer than the array is
            // allowed. An empty array or a length of 0 or less gives 0.
            var effectiveLength = Math.Min(bytes.Length, length);
            if (effectiveLength <= 0)
                return 0;

            // The first byte is the least significant.
            // Byte i in the array goes with the bits 8*i to 8*i + 7.
            var result = (int)bytes[0];

            for (int i = 1; i < effectiveLength; i++)
            {
                // Little-endian: bytes {0x01, 0x02} give 1 + (2 << 8) = 513.
                result += (int)bytes[i] << (8 * i);
            }

            return result;
        }

        /// <summary>
        /// Returns the positions of the set bits, lowest first, with the first byte being least
        /// significant. For example, {0x05, 0x01} gives [0, 2, 8]. An empty array gives an empty
        /// list.
        /// </summary>
        public static List<int> ByteArrayToBitList(byte[] bytes)
        {
            var result = new List<int>();

            for (int i = 0; i < bytes.Length; i++)
            {
                // The first byte is the least significant.
                // Byte i in the array goes with the bits 8*i to 8*i + 7.
                var currentByte = (int)bytes[i];

                for (int j = 0; j < 8; j++)
                {
                    var currentBitValue = 1 << j;
                    if ((currentByte & currentBitValue) > 0)
                    {
                        int overallBitValue = 8*i + j;
                        result.Add(overallBitValue);
                    }
                }
            }

            return result;
        }

    }
}
