using System;

namespace RENVEVIK
{
    /// <summary>
    /// Converts between a 64-bit long and a 64-character binary text or 64-element bool array, most
    /// significant bit first.
    /// </summary>
    public static class Binary
    {
        /// <summary>
        /// Negative numbers come out as their full two's complement, so -1 gives 64 '1' characters.
        /// </summary>
        public static string ToBinaryString(long number)
        {
            // Convert the number to its binary string representation.
            string binary = Convert.ToString(number, 2);

            // Pad the binary string with leading zeros to make it 64 bits wide.
            return binary.PadLeft(length, '0');
        }
        
        public static bool[] ToBoolArray(long number)
        {
            // Create a boolean array of length 64.
            bool[] result = new bool[length];

            // Index 0 is the most significant bit, so 5 sets only result[61] and result[63].
            char[] binary = ToBinaryString(number).ToCharArray();

            // Convert the binary string to a boolean array.
            for (ushort i = 0; i < length; i++)
                result[i] = binary[i] == '1';

            // Return the boolean array.
            return result;
        }
        
        /// <summary>
        /// Inputs shorter than 64 characters are zero-padded, so "101" gives 5; a leading '1' in 64
        /// characters yields a negative value.
        /// </summary>
        public static long FromBinaryString(string binaryString)
        {
            // Pad the input string with leading zeros to ensure it is 64 characters wide.
            binaryString = binaryString.PadLeft(length, '0');

            // Convert the binary string to an Int64.
            return Convert.ToInt64(binaryString, 2);
        }
        
        public static long FromBoolArray(bool[] bits)
        {
            // Convert the boolean array to a binary string.
            string binaryString = "";
            // Arrays longer than 64 give a string that Convert.ToInt64 cannot parse.
            foreach (bool bit in bits)
                binaryString += bit ? "1" : "0";

            // Convert the binary string to an integer.
            return FromBinaryString(binaryString);
        }

        static readonly ushort length = 64;
    }
}
