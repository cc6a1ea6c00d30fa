/*
 * Turns raw Modbus coil states and register words into a Tag's text fields. Each register reader
 * stores the undecoded value in TagRawValue, rearranges its bytes by the order code held in
 * Tag.Order, and writes the reordered number back into Order. It then either scales that number by
 * ScaleY/ScaleX or tests bit BitNumber, and puts the result in TagScaleValue and Value. A failure
 * inside a reader's try block is caught and sent as one line to the shared
 * albetraSql.AlarmsLogTofile, and the Tag keeps whatever fields were already set. The readers
 * share no other state and can be called in any order.
 */
using System;
using System.Linq;
using System.Web;
using System.Net.Sockets;
using System.Windows.Forms;

using MySql.Data.MySqlClient;
using EasyModbusCore;

namespace RalriTor
{
    public class PMMTConverter
    {

        /// <summary>
        /// Used by the readers only for error logging: each catch passes it the current time, the
        /// reader's name and the exception message.
        /// </summary>
        public static AlbetraGeneralDatabase albetraSql = new AlbetraGeneralDatabase();

        /// <summary>
        /// Sets Value, Order and TagScaleValue all to "1" when coil[0] is true, and all to "0"
        /// otherwise; later coils are ignored. An empty or null array throws inside the try, so it
        /// is logged and the Tag keeps its old values.
        /// </summary>
        public static void TagReadBool(Tag tmpTag, bool[] coil)
        {

            try
            {
                if (coil[0]) //"True"
                {
                    tmpTag.Value = "1";
                    tmpTag.Order = "1";
                    tmpTag.TagScaleValue = "1";
                }
                else
                {
                    tmpTag.Value = "0";
                    tmpTag.Order = "0";
                    tmpTag.TagScaleValue = "0";
                }
            }
            catch (Exception Ex)
            {
                albetraSql.AlarmsLogTofile(System.DateTime.Now.ToString() + " : at TagReadBool() / " + Ex.Message);
            }

        }


        /// <summary>
        /// Tests one bit of a single register after an optional byte swap. Registers[0] is read
        /// before the try, so an empty array throws to the caller instead of being logged.
        /// </summary>
        public static void TagReadBitfield16(Tag tmpTag, Int16[] Registers)
        {


            tmpTag.TagRawValue = Registers[0].ToString(); //Byte to string

            try
            {


                byte[] rawBytes = new byte[3];
                byte[] orderedBytes = new byte[3];
                // The register text is parsed back as Int16 and widened to int, so GetBytes
                // returns four bytes with the register's low byte first on a little-endian host;
                // ToInt16 reads only the first two.
                int rawValue = Convert.ToInt16(tmpTag.TagRawValue);
                rawBytes = BitConverter.GetBytes(rawValue);



                // With one register only two layouts exist: ABCD and CDAB keep the value, while
                // BADC and DCBA swap its bytes, so 0x1234 (4660) becomes 0x3412 (13330). Any other
                // code leaves Order as text; TagScaleValue then gets that text, short.Parse below
                // throws, and the error is logged with Value unchanged.
                switch (tmpTag.Order)
                {
                    case "ABCD":
                        tmpTag.Order = BitConverter.ToInt16(rawBytes, 0).ToString();
                        break;

                    case "BADC":
                        orderedBytes[0] = rawBytes[1];
                        orderedBytes[1] = rawBytes[0];
                        tmpTag.Order = BitConverter.ToInt16(orderedBytes, 0).ToString();
                        break;

                    case "DCBA":
                        orderedBytes[0] = rawBytes[1];
                        orderedBytes[1] = rawBytes[0];
                        tmpTag.Order = BitConverter.ToInt16(orderedBytes, 0).ToString();
                        break;

                    case "CDAB":
                        tmpTag.Order = BitConverter.ToInt16(rawBytes, 0).ToString();
                        break;
                }
                //end of byte swap

                tmpTag.TagScaleValue = tmpTag.Order;

                // The shift runs on int and is cast back to short. BitNumber 15 gives 0x8000,
                // which as a short is -32768 and still tests the sign bit, while 16 to 31 cast to
                // 0, so Value is then "0". Example: TagScaleValue 5 (binary 101) with BitNumber 2
                // gives mask 4, 5 & 4 = 4, so Value is "1".
                short MaskBit = 1;
                MaskBit = (short)(MaskBit << short.Parse(tmpTag.BitNumber)); // shift the mask bit to the desired index
                if ((short.Parse(tmpTag.TagScaleValue) & MaskBit) != 0)
                { tmpTag.Value = "1"; }
                else { tmpTag.Value = "0"; }

            }
            catch (Exception Ex)
            {
                albetraSql.AlarmsLogTofile(System.DateTime.Now.ToString() + " : at TagReadBitfield16() / " + Ex.Message);
            }
        }
        /// <summary>
        /// Reads one bit from a two-register value. The registers are placed in reverse and decoded
        /// as a 32-bit integer, as TagReadInt32 does.
        /// </summary>
        public static void TagReadBitfield32(Tag tmpTag, Int16[] Registers)
        {


            // Registers[0] goes into the second slot and Registers[1] into the first, as in
            // TagReadInt32. Both reads happen before the try, so fewer than two registers throws
            // to the caller.
            Int16[] shortRegisters = new Int16[2];

            shortRegisters[1] = Registers[0]; //Hi
            shortRegisters[0] = Registers[1];    //Low

            int[] intRegisters;
            intRegisters = new int[2];
            // Each short is sign-extended to int, so a register of 0xFFFF arrives as -1.
            intRegisters = shortRegisters.Select(x => (int)x).ToArray();

            try
            {
                if (tmpTag.LW == "1") //Little
                {
                    tmpTag.TagRawValue = ModbusClient.ConvertRegistersToInt(intRegisters, ModbusClient.RegisterOrder.HighLow).ToString(); //Byte to string
                }
                else //Big
                {
                    tmpTag.TagRawValue = ModbusClient.ConvertRegistersToInt(intRegisters, ModbusClient.RegisterOrder.LowHigh).ToString(); //Byte to string
                }


                byte[] rawBytes = new byte[4];
                byte[] orderedBytes = new byte[4];
                // The decoded integer goes through its text and back, and GetBytes splits it with
                // the least significant byte in rawBytes[0] on a little-endian host; the swaps
                // below index from there.
                int rawValue = Convert.ToInt32(tmpTag.TagRawValue);
                rawBytes = BitConverter.GetBytes(rawValue);

                // Example for 0x11223344 (bytes 44 33 22 11): ABCD keeps it, BADC gives
                // 0x22114433, DCBA gives 0x44332211, and CDAB gives 0x33441122.
                switch (tmpTag.Order)
                {
                    // ABCD copies the bytes unchanged, so Order becomes the decoded integer
                    // itself. A code other than these four leaves Order as text, so int.Parse
                    // below throws and the error is logged with Value unchanged.
                    case "ABCD":
                        orderedBytes[0] = rawBytes[0];
                        orderedBytes[1] = rawBytes[1];
                        orderedBytes[2] = rawBytes[2];
                        orderedBytes[3] = rawBytes[3];
                        tmpTag.Order = BitConverter.ToInt32(orderedBytes, 0).ToString();
                        break;

                    case "BADC":
                        orderedBytes[0] = rawBytes[1];
                        orderedBytes[1] = rawBytes[0];
                        orderedBytes[2] = rawBytes[3];
                        orderedBytes[3] = rawBytes[2];
                        tmpTag.Order = BitConverter.ToInt32(orderedBytes, 0).ToString();
                        break;

                    case "DCBA":
                        orderedBytes[0] = rawBytes[3];
                        orderedBytes[1] = rawBytes[2];
                        orderedBytes[2] = rawBytes[1];
                        orderedBytes[3] = rawBytes[0];
                        tmpTag.Order = BitConverter.ToInt32(orderedBytes, 0).ToString();
                        break;

                    case "CDAB":
                        orderedBytes[0] = rawBytes[2];
                        orderedBytes[1] = rawBytes[3];
                        orderedBytes[2] = rawBytes[0];
                        orderedBytes[3] = rawBytes[1];
                        tmpTag.Order = BitConverter.ToInt32(orderedBytes, 0).ToString();
                        break;
                }
                //end of byte swap

                tmpTag.TagScaleValue = tmpTag.Order;

                // The mask and the value are 32-bit, so BitNumber 0..31 can be tested; 31 tests the
                // sign bit.
                int MaskBit = 1;
                // C# masks an int shift count to its low five bits, so BitNumber 32 wraps to bit 0
                // and 33 to bit 1. A BitNumber that is not a valid short throws FormatException or
                // OverflowException, and the error is logged.
                MaskBit = MaskBit << short.Parse(tmpTag.BitNumber); // shift the mask bit to the desired index
                if ((int.Parse(tmpTag.TagScaleValue) & MaskBit) != 0)
                { tmpTag.Value = "1"; }
                else { tmpTag.Value = "0"; }

            }
            catch (Exception Ex)
            {
                albetraSql.AlarmsLogTofile(System.DateTime.Now.ToString() + " : at TagReadBitfield32() / " + Ex.Message);
            }
        }

        /// <summary>
        /// Reads one signed register, applies the same two-byte swap as TagReadBitfield16, then
        /// scales it. Only Registers[0] is used, and it is read outside the try.
        /// </summary>
        public static void TagReadInt16(Tag tmpTag, Int16[] Registers)
        {

            tmpTag.TagRawValue = Registers[0].ToString(); //Byte to string

            try
            {
                byte[] rawBytes = new byte[3];
                byte[] orderedBytes = new byte[3];
                int rawValue = Convert.ToInt16(tmpTag.TagRawValue);
                rawBytes = BitConverter.GetBytes(rawValue);



                // As in TagReadBitfield16, ABCD and CDAB keep the register while BADC and DCBA
                // swap its two bytes. An unknown code leaves Order as text, so float.Parse below
                // throws and the error is logged.
                switch (tmpTag.Order)
                {
                    case "ABCD":
                        tmpTag.Order = BitConverter.ToInt16(rawBytes, 0).ToString();
                        break;

                    case "BADC":
                        orderedBytes[0] = rawBytes[1];
                        orderedBytes[1] = rawBytes[0];
                        tmpTag.Order = BitConverter.ToInt16(orderedBytes, 0).ToString();
                        break;

                    case "DCBA":
                        orderedBytes[0] = rawBytes[1];
                        orderedBytes[1] = rawBytes[0];
                        tmpTag.Order = BitConverter.ToInt16(orderedBytes, 0).ToString();
                        break;

                    case "CDAB":
                        tmpTag.Order = BitConverter.ToInt16(rawBytes, 0).ToString();
                        break;
                }
                //end of byte swap

                float orderedValue = float.Parse(tmpTag.Order);
                float scaleX = float.Parse(tmpTag.ScaleX);
                float scaleY = float.Parse(tmpTag.ScaleY);

                // The result is ordered * ScaleY / ScaleX in float: register 1234 with ScaleY "1"
                // and ScaleX "10" gives 123.4. ScaleX "0" does not throw in float arithmetic and
                // yields infinity or NaN text, while a null or non-numeric scale string throws and
                // is logged. Parsing uses the current culture, so how a scale like "0.1" is read
                // depends on its decimal separator.
                tmpTag.TagScaleValue = ((orderedValue * scaleY) / scaleX).ToString();
                tmpTag.Value = tmpTag.TagScaleValue;

            }
            catch (Exception Ex)
            {
                albetraSql.AlarmsLogTofile(System.DateTime.Now.ToString() + " : at TagReadInt16() / " + Ex.Message);
            }

        }

        /// <summary>
        /// Like TagReadInt16, but the register and its swapped form are read as unsigned, so
        /// results run from 0 to 65535 before scaling.
        /// </summary>
        public static void TagReadUint16(Tag tmpTag, Int16[] Registers)
        {

            tmpTag.TagRawValue = Registers[0].ToString(); //Byte to string

            try
            {


                byte[] rawBytes = new byte[3];
                byte[] orderedBytes = new byte[3];
                // The register text is signed, so it is parsed as Int16 and cast to UInt16: 0xFFFF
                // read as -1 gives 65535.
                int rawValue = (UInt16)Convert.ToInt16(tmpTag.TagRawValue);
                rawBytes = BitConverter.GetBytes(rawValue);

                // BADC and DCBA swap the two bytes, so 255 (0x00FF) becomes 65280 (0xFF00); ABCD
                // and CDAB keep the value.
                switch (tmpTag.Order)
                {
                    case "ABCD":
                        tmpTag.Order = BitConverter.ToUInt16(rawBytes, 0).ToString();
                        break;

                    case "BADC":
                        orderedBytes[0] = rawBytes[1];
                        orderedBytes[1] = rawBytes[0];
                        tmpTag.Order = BitConverter.ToUInt16(orderedBytes, 0).ToString();
                        break;

                    case "DCBA":
                        orderedBytes[0] = rawBytes[1];
                        orderedBytes[1] = rawBytes[0];
                        tmpTag.Order = BitConverter.ToUInt16(orderedBytes, 0).ToString();
                        break;

                    case "CDAB":
                        tmpTag.Order = BitConverter.ToUInt16(rawBytes, 0).ToString();
                        break;
                }
                //end of byte swap

                float orderedValue = float.Parse(tmpTag.Order);
                float scaleX = float.Parse(tmpTag.ScaleX);
                float scaleY = float.Parse(tmpTag.ScaleY);

                // Same float formula as TagReadInt16. Float holds every 16-bit integer exactly, so
                // rounding comes only from the scale step.
                tmpTag.TagScaleValue = ((orderedValue * scaleY) / scaleX).ToString();
                tmpTag.Value = tmpTag.TagScaleValue;


            }
            catch (Exception Ex)
            {
                albetraSql.AlarmsLogTofile(System.DateTime.Now.ToString() + " : at TagReadUint16() / " + Ex.Message);
            }


        }

        /// <summary>
        /// Decodes a signed 32-bit value from two registers, reorders its bytes and scales it in
        /// double.
        /// </summary>
        public static void TagReadInt32(Tag tmpTag, Int16[] Registers)
        {


            Int16[] shortRegisters = new Int16[2];

            // The two registers trade places here, the reverse of TagReadUInt32 and
            // TagReadFloat32, which keep them in their given order.
            shortRegisters[1] = Registers[0];
            shortRegisters[0] = Registers[1];

            int[] intRegisters;
            intRegisters = new int[2];
            intRegisters = shortRegisters.Select(x => (int)x).ToArray();

            try
            {
                if (tmpTag.LW == "1")
                {
                    tmpTag.TagRawValue = ModbusClient.ConvertRegistersToInt(intRegisters, ModbusClient.RegisterOrder.HighLow).ToString(); //Byte to string
                }
                else
                {
                    tmpTag.TagRawValue = ModbusClient.ConvertRegistersToInt(intRegisters, ModbusClient.RegisterOrder.LowHigh).ToString(); //Byte to string
                }

                byte[] rawBytes = new byte[4];
                byte[] orderedBytes = new byte[4];
                int rawValue = Convert.ToInt32(tmpTag.TagRawValue);
                rawBytes = BitConverter.GetBytes(rawValue);

                // Same byte mapping as TagReadBitfield32, so 0x11223344 with CDAB becomes
                // 0x33441122.
                switch (tmpTag.Order)
                {
                    case "ABCD":
                        orderedBytes[0] = rawBytes[0];
                        orderedBytes[1] = rawBytes[1];
                        orderedBytes[2] = rawBytes[2];
                        orderedBytes[3] = rawBytes[3];
                        tmpTag.Order = BitConverter.ToInt32(orderedBytes, 0).ToString();
                        break;

                    case "BADC":
                        orderedBytes[0] = rawBytes[1];
                        orderedBytes[1] = rawBytes[0];
                        orderedBytes[2] = rawBytes[3];
                        orderedBytes[3] = rawBytes[2];
                        tmpTag.Order = BitConverter.ToInt32(orderedBytes, 0).ToString();
                        break;

                    case "DCBA":
                        orderedBytes[0] = rawBytes[3];
                        orderedBytes[1] = rawBytes[2];
                        orderedBytes[2] = rawBytes[1];
                        orderedBytes[3] = rawBytes[0];
                        tmpTag.Order = BitConverter.ToInt32(orderedBytes, 0).ToString();
                        break;

                    case "CDAB":
                        orderedBytes[0] = rawBytes[2];
                        orderedBytes[1] = rawBytes[3];
                        orderedBytes[2] = rawBytes[0];
                        orderedBytes[3] = rawBytes[1];
                        tmpTag.Order = BitConverter.ToInt32(orderedBytes, 0).ToString();
                        break;
                }
                //end of byte swap

                double orderedValue = double.Parse(tmpTag.Order);
                double scaleX = double.Parse(tmpTag.ScaleX);
                double scaleY = double.Parse(tmpTag.ScaleY);

                tmpTag.TagScaleValue = ((orderedValue * scaleY) / scaleX).ToString();
                tmpTag.Value = tmpTag.TagScaleValue;

            }
            catch (Exception Ex)
            {
                albetraSql.AlarmsLogTofile(System.DateTime.Now.ToString() + " : at TagReadInt32() / " + Ex.Message);
            }


        }

        /// <summary>
        /// Decodes an unsigned 32-bit value with the registers kept in their given order, then
        /// reorders its bytes and scales it in double.
        /// </summary>
        public static void TagReadUInt32(Tag tmpTag, Int16[] Registers)
        {

            Int16[] shortRegisters = new Int16[2];

            shortRegisters[0] = Registers[0];
            shortRegisters[1] = Registers[1];

            int[] intRegisters;
            intRegisters = new int[2];
            intRegisters = shortRegisters.Select(x => (int)x).ToArray();

            try
            {

                int rawValue;

                if (tmpTag.LW == "1")
                {
                    rawValue = ModbusClient.ConvertRegistersToInt(intRegisters, ModbusClient.RegisterOrder.HighLow);
                }
                else
                {
                    rawValue = ModbusClient.ConvertRegistersToInt(intRegisters, ModbusClient.RegisterOrder.LowHigh);
                }


                // The library returns a signed int, so its hex text ("X" prints the
                // two's-complement bits) is parsed back as unsigned: -1 becomes "FFFFFFFF" and
                // then 4294967295.
                tmpTag.TagRawValue = (Convert.ToUInt32(rawValue.ToString("X"), 16)).ToString(); //Byte to string


                byte[] rawBytes = new byte[4];
                byte[] orderedBytes = new byte[4];
                // The cast back to int keeps the same 32 bits, so 4294967295 becomes -1 and
                // GetBytes sees the raw pattern; C# casts are unchecked by default, so this does
                // not throw.
                rawValue = (int)Convert.ToUInt32(tmpTag.TagRawValue);
                rawBytes = BitConverter.GetBytes(rawValue);

                // Reading with ToUInt32 keeps large patterns positive: 255 (bytes FF 00 00 00)
                // under DCBA becomes 0xFF000000, which is 4278190080 here rather than the
                // -16777216 a signed reader would give.
                switch (tmpTag.Order)
                {
                    case "ABCD":
                        orderedBytes[0] = rawBytes[0];
                        orderedBytes[1] = rawBytes[1];
                        orderedBytes[2] = rawBytes[2];
                        orderedBytes[3] = rawBytes[3];
                        tmpTag.Order = BitConverter.ToUInt32(orderedBytes, 0).ToString();
                        break;

                    case "BADC":
                        orderedBytes[0] = rawBytes[1];
                        orderedBytes[1] = rawBytes[0];
                        orderedBytes[2] = rawBytes[3];
                        orderedBytes[3] = rawBytes[2];
                        tmpTag.Order = BitConverter.ToUInt32(orderedBytes, 0).ToString();
                        break;

                    case "DCBA":
                        orderedBytes[0] = rawBytes[3];
                        orderedBytes[1] = rawBytes[2];
                        orderedBytes[2] = rawBytes[1];
                        orderedBytes[3] = rawBytes[0];
                        tmpTag.Order = BitConverter.ToUInt32(orderedBytes, 0).ToString();
                        break;

                    case "CDAB":
                        orderedBytes[0] = rawBytes[2];
                        orderedBytes[1] = rawBytes[3];
                        orderedBytes[2] = rawBytes[0];
                        orderedBytes[3] = rawBytes[1];
                        tmpTag.Order = BitConverter.ToUInt32(orderedBytes, 0).ToString();
                        break;
                }
                //end of byte swap

                double orderedValue = double.Parse(tmpTag.Order);
                double scaleX = double.Parse(tmpTag.ScaleX);
                double scaleY = double.Parse(tmpTag.ScaleY);

                // Scaled in double, which holds every UInt32 exactly; an unknown order code has
                // already failed at the Parse above and been logged.
                tmpTag.TagScaleValue = ((orderedValue * scaleY) / scaleX).ToString();
                tmpTag.Value = tmpTag.TagScaleValue;

            }
            catch (Exception Ex)
            {
                albetraSql.AlarmsLogTofile(System.DateTime.Now.ToString() + " : at TagReadUInt32() / " + Ex.Message);
            }


        }

        /// <summary>
        /// Decodes an IEEE single-precision value from two registers in their given order, reorders
        /// its four bytes by one of six codes and scales it in float.
        /// </summary>
        public static void TagReadFloat32(Tag tmpTag, Int16[] Registers)
        {

            Int16[] shortRegisters = new Int16[2];

            shortRegisters[0] = Registers[0];
            shortRegisters[1] = Registers[1];

            int[] intRegisters;
            intRegisters = new int[2];
            intRegisters = shortRegisters.Select(x => (int)x).ToArray();

            try
            {
                if (tmpTag.LW == "1") //Little
                {
                    tmpTag.TagRawValue = EasyModbusCore.ModbusClient.ConvertRegistersToFloat(intRegisters, ModbusClient.RegisterOrder.HighLow).ToString("R"); //Byte to string
                }
                else //Big
                {
                    tmpTag.TagRawValue = EasyModbusCore.ModbusClient.ConvertRegistersToFloat(intRegisters, ModbusClient.RegisterOrder.LowHigh).ToString("R"); //Byte to string
                }


                byte[] rawBytes = new byte[4];
                byte[] orderedBytes = new byte[4];
                // The round-trip format "R" keeps every bit of the float, and both directions use
                // the current culture, so this parse restores the decoded value.
                float rawValue = Convert.ToSingle(tmpTag.TagRawValue);
                rawBytes = BitConverter.GetBytes(rawValue);

                // Six orders are accepted here. CDAB swaps the two 16-bit words, so the bits of
                // 1.0f (0x3F800000) become 0x00003F80.
                switch (tmpTag.Order)
                {
                    case "ABCD":
                        orderedBytes[0] = rawBytes[0];
                        orderedBytes[1] = rawBytes[1];
                        orderedBytes[2] = rawBytes[2];
                        orderedBytes[3] = rawBytes[3];
                        tmpTag.Order = BitConverter.ToSingle(orderedBytes, 0).ToString();
                        break;

                    case "BADC":
                        orderedBytes[0] = rawBytes[1];
                        orderedBytes[1] = rawBytes[0];
                        orderedBytes[2] = rawBytes[3];
                        orderedBytes[3] = rawBytes[2];
                        tmpTag.Order = BitConverter.ToSingle(orderedBytes, 0).ToString();
                        break;

                    case "DCBA":
                        orderedBytes[0] = rawBytes[3];
                        orderedBytes[1] = rawBytes[2];
                        orderedBytes[2] = rawBytes[1];
                        orderedBytes[3] = rawBytes[0];
                        tmpTag.Order = BitConverter.ToSingle(orderedBytes, 0).ToString();
                        break;

                    // DCAB moves the high word to the low end with its bytes swapped and the low
                    // word to the high end unchanged, so bits 0x11223344 become 0x33442211.
                    case "DCAB":
                        orderedBytes[0] = rawBytes[3];
                        orderedBytes[1] = rawBytes[2];
                        orderedBytes[2] = rawBytes[0];
                        orderedBytes[3] = rawBytes[1];
                        tmpTag.Order = BitConverter.ToSingle(orderedBytes, 0).ToString();
                        break;

                    case "CDAB":
                        orderedBytes[0] = rawBytes[2];
                        orderedBytes[1] = rawBytes[3];
                        orderedBytes[2] = rawBytes[0];
                        orderedBytes[3] = rawBytes[1];
                        tmpTag.Order = BitConverter.ToSingle(orderedBytes, 0).ToString();
                        break;

                    // CDBA moves the high word to the low end unchanged and the low word to the
                    // high end with its bytes swapped, so bits 0x11223344 become 0x44331122.
                    case "CDBA":
                        orderedBytes[0] = rawBytes[2];
                        orderedBytes[1] = rawBytes[3];
                        orderedBytes[2] = rawBytes[1];
                        orderedBytes[3] = rawBytes[0];
                        tmpTag.Order = BitConverter.ToSingle(orderedBytes, 0).ToString();
                        break;
                }
                //end of byte swap

                float orderedValue = float.Parse(tmpTag.Order);
                float scaleX = float.Parse(tmpTag.ScaleX);
                float scaleY = float.Parse(tmpTag.ScaleY);

                // Scaled with the same formula as the other readers, but in float, so digits
                // beyond about seven significant ones are lost. A code outside the six leaves
                // Order as text, so float.Parse above throws and the error is logged.
                tmpTag.TagScaleValue = ((orderedValue * scaleY) / scaleX).ToString();
                tmpTag.Value = tmpTag.TagScaleValue;

            }
            catch (Exception Ex)
            {
                albetraSql.AlarmsLogTofile(System.DateTime.Now.ToString() + " : at TagReadFloat32() / " + Ex.Message);
            }


        }

        /// <summary>
        /// Decodes four registers with ConvertRegistersToDouble, then reorders the double's eight
        /// bytes and scales.
        /// </summary>
        public static void TagReadFloat64(Tag tmpTag, Int16[] Registers)
        {

            // All four registers are read before the try, so fewer than four throws to the caller.
            // They are passed on in their given order, and LW is not consulted for this type.
            Int16[] shortRegisters = new Int16[4];

            shortRegisters[0] = Registers[0];
            shortRegisters[1] = Registers[1];
            shortRegisters[2] = Registers[2];
            shortRegisters[3] = Registers[3];


            int[] intRegisters;
            intRegisters = new int[2];
            // Select yields one int per register, four here, each sign-extended from its short.
            intRegisters = shortRegisters.Select(x => (int)x).ToArray();

            try
            {
                // "G17" keeps every bit of the double; on .NET Framework "R" can lose the last one.
                tmpTag.TagRawValue = EasyModbusCore.ModbusClient.ConvertRegistersToDouble(intRegisters).ToString("G17"); //Byte to string


                byte[] rawBytes = new byte[8];
                byte[] orderedBytes = new byte[8];

                // rawValue is the decoded double again, and GetBytes splits it into eight bytes,
                // least significant first on a little-endian host.
                double rawValue = Convert.ToDouble(tmpTag.TagRawValue);

                rawBytes = BitConverter.GetBytes(rawValue);

                // Only ABCD, BADC, DCBA and CDAB are handled here. DCAB or CDBA leave Order as
                // text, so double.Parse below throws and is logged.
                switch (tmpTag.Order)
                {
                    case "ABCD":
                        orderedBytes[0] = rawBytes[0];
                        orderedBytes[1] = rawBytes[1];
                        orderedBytes[2] = rawBytes[2];
                        orderedBytes[3] = rawBytes[3];
                        orderedBytes[4] = rawBytes[4];
                        orderedBytes[5] = rawBytes[5];
                        orderedBytes[6] = rawBytes[6];
                        orderedBytes[7] = rawBytes[7];
                        tmpTag.Order = BitConverter.ToDouble(orderedBytes, 0).ToString();
                        break;

                    // BADC swaps the two bytes inside each of the four 16-bit words and leaves the
                    // words in place.
                    case "BADC":
                        orderedBytes[0] = rawBytes[1];
                        orderedBytes[1] = rawBytes[0];
                        orderedBytes[2] = rawBytes[3];
                        orderedBytes[3] = rawBytes[2];
                        
                        orderedBytes[4] = rawBytes[5];
                        orderedBytes[5] = rawBytes[4];
                        orderedBytes[6] = rawBytes[7];
                        orderedBytes[7] = rawBytes[6];
                        tmpTag.Order = BitConverter.ToDouble(orderedBytes, 0).ToString();
                        break;

                    // DCBA reverses all eight bytes.
                    case "DCBA":
                        orderedBytes[0] = rawBytes[7];
                        orderedBytes[1] = rawBytes[6];
                        orderedBytes[2] = rawBytes[5];
                        orderedBytes[3] = rawBytes[4];                        
                        orderedBytes[4] = rawBytes[3];
                        orderedBytes[5] = rawBytes[2];
                        orderedBytes[6] = rawBytes[1];
                        orderedBytes[7] = rawBytes[0];

                        tmpTag.Order = BitConverter.ToDouble(orderedBytes, 0).ToString();
                        break;

                    

                    // CDAB reverses the order of the four 16-bit words but keeps the bytes inside
                    // each one, so 1.0 (0x3FF0000000000000) becomes 0x0000000000003FF0, a tiny
                    // subnormal value.
                    case "CDAB":
                        orderedBytes[0] = rawBytes[6];
                        orderedBytes[1] = rawBytes[7];
                        orderedBytes[2] = rawBytes[4];
                        orderedBytes[3] = rawBytes[5];
                        orderedBytes[4] = rawBytes[2];
                        orderedBytes[5] = rawBytes[3];
                        orderedBytes[6] = rawBytes[0];
                        orderedBytes[7] = rawBytes[1];
                        tmpTag.Order = BitConverter.ToDouble(orderedBytes, 0).ToString();
                        break;

                   
                }
                //end of byte swap

                double orderedValue = double.Parse(tmpTag.Order);
                double scaleX = double.Parse(tmpTag.ScaleX);
                double scaleY = double.Parse(tmpTag.ScaleY);

                // Same ScaleY / ScaleX formula as the other readers, now in double; a ScaleX of
                // "0" gives infinity or NaN text rather than an exception.
                tmpTag.TagScaleValue = ((orderedValue * scaleY) / scaleX).ToString();
                tmpTag.Value = tmpTag.TagScaleValue;

            }
            catch (Exception Ex)
            {
                albetraSql.AlarmsLogTofile(System.DateTime.Now.ToString() + " : at TagReadFloat64() / " + Ex.Message);
            }


        }

    }
}
