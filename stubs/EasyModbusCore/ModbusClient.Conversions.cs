// Stands in for the EasyModbusCore package (not served here), written for this project:
// only the register conversions that ProjectClass.cs and PMMTConverter.cs call.
using System;

namespace EasyModbusCore
{
    public partial class ModbusClient
    {
        /// <summary>Which of two registers holds the high word of a 32-bit value.</summary>
        public enum RegisterOrder
        {
            /// <summary>registers[0] is the low word.</summary>
            LowHigh,
            /// <summary>registers[0] is the high word.</summary>
            HighLow
        }

        /// <summary>Two registers, registers[0] the low word, to an IEEE single.</summary>
        public static float ConvertRegistersToFloat(int[] registers)
        {
            return ConvertRegistersToFloat(registers, RegisterOrder.LowHigh);
        }

        /// <summary>Two registers to an IEEE single, in the given word order.</summary>
        public static float ConvertRegistersToFloat(int[] registers, RegisterOrder order)
        {
            int bits = ConvertRegistersToInt(registers, order);
            return BitConverter.ToSingle(BitConverter.GetBytes(bits), 0);
        }

        /// <summary>Two registers to a 32-bit integer, in the given word order.</summary>
        public static int ConvertRegistersToInt(int[] registers, RegisterOrder order)
        {
            CheckCount(registers, 2);
            // Only the low 16 bits of each int count (callers pass sign-extended shorts).
            uint first = (uint)registers[0] & 0xFFFF;
            uint second = (uint)registers[1] & 0xFFFF;
            uint value = order == RegisterOrder.HighLow
                ? (first << 16) | second
                : (second << 16) | first;
            return unchecked((int)value);
        }

        /// <summary>Four registers, registers[0] the lowest word, to a 64-bit integer.</summary>
        public static long ConvertRegistersToLong(int[] registers)
        {
            CheckCount(registers, 4);
            ulong value = 0;
            for (int i = 3; i >= 0; i--)
                value = (value << 16) | ((uint)registers[i] & 0xFFFF);
            return unchecked((long)value);
        }

        /// <summary>Four registers, registers[0] the lowest word, to an IEEE double.</summary>
        public static double ConvertRegistersToDouble(int[] registers)
        {
            return BitConverter.Int64BitsToDouble(ConvertRegistersToLong(registers));
        }

        private static void CheckCount(int[] registers, int count)
        {
            if (registers == null || registers.Length != count)
                throw new ArgumentException("Exactly " + count + " registers are needed.", nameof(registers));
        }
    }
}
