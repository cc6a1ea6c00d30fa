/*
 * Checks the register decoders of PMMTConverter against values worked out by hand. Each case
 * builds a Tag with a byte order, low-word flag, bit number and scale factors, passes it a short
 * register array and reads back the strings the decoder wrote into the Tag. Registers are written
 * as unsigned words and narrowed to short, the form the decoders take. Cases cover single bits,
 * 16- and 32-bit integers, and 32- and 64-bit floats.
 */
using Xunit;

namespace RalriTor.Tests
{
    /// <summary>
    /// The decoders of PMMTConverter on registers whose values were worked out by hand. Fractional
    /// results are compared after parsing, since the decoders write text in the current culture.
    /// </summary>
    public class PMMTConverterTests
    {
        /// <summary>
        /// The unchecked cast keeps only the low 16 bits, so 0x8000 becomes -32768 and 40000
        /// becomes -25536, which lets each case spell a register as the word a device would send.
        /// </summary>
        static short R(int word) => unchecked((short)word);

        /// <summary>
        /// Every Tag field is set as a string; the defaults give no word swap, bit 0 and a scale of
        /// 1/1, so a case only names what it varies.
        /// </summary>
        static Tag T(string order, string lw = "0", string bit = "0", string scaleX = "1", string scaleY = "1")
            => new Tag { Order = order, LW = lw, BitNumber = bit, ScaleX = scaleX, ScaleY = scaleY };

        [Fact]
        public void Bits_AndBitfields_TestTheBitOfTheRegistersInteger()
        {
            // A boolean read takes no byte order, so the order is left empty and true is expected
            // to come out as "1".
            var t = T("");
            PMMTConverter.TagReadBool(t, new[] { true });
            Assert.Equal("1", t.Value);

            // 0x8000 has only bit 15 set, so with no byte swap the test expects "1".
            t = T("ABCD", bit: "15");
            PMMTConverter.TagReadBitfield16(t, new[] { R(0x8000) });
            Assert.Equal("1", t.Value);
            t = T("BADC", bit: "8");                     // 0x0001 byte-swapped is 0x0100
            PMMTConverter.TagReadBitfield16(t, new[] { R(0x0001) });
            Assert.Equal("1", t.Value);

            t = T("ABCD", bit: "0");                     // LW "0": Registers[0] is the high word
            PMMTConverter.TagReadBitfield32(t, new[] { R(0), R(1) });
            // With Registers[0] as the high word, {0, 1} makes the raw value 1, and bit 0 of 1 is
            // set.
            Assert.Equal(("1", "1"), (t.TagRawValue, t.Value));
            t = T("ABCD", lw: "1", bit: "16");           // LW "1": Registers[0] is the low word
            PMMTConverter.TagReadBitfield32(t, new[] { R(0), R(1) });
            // Low word 0 and high word 1 give 0x00010000 = 65536, whose only set bit is 16.
            Assert.Equal(("65536", "1"), (t.TagRawValue, t.Value));
            t = T("ABCD", bit: "31");                    // 0x80000000, above the short range
            // Bit 31 is tested because 0x80000000 does not fit a signed 32-bit integer, while bit
            // 30 of the same value must read 0.
            PMMTConverter.TagReadBitfield32(t, new[] { R(0x8000), R(0) });
            Assert.Equal("1", t.Value);
            t = T("ABCD", bit: "30");
            PMMTConverter.TagReadBitfield32(t, new[] { R(0x8000), R(0) });
            Assert.Equal("0", t.Value);
            t = T("CDAB", bit: "1");                     // 0x11223344 words swapped: 0x33441122
            PMMTConverter.TagReadBitfield32(t, new[] { R(0x1122), R(0x3344) });
            // 0x33441122 = 860098850 appears unchanged in TagScaleValue because the scale is 1/1,
            // and bit 1 of its low byte 0x22 (0b00100010) is set.
            Assert.Equal(("860098850", "1"), (t.TagScaleValue, t.Value));
        }

        [Fact]
        public void SixteenBit_DecodesSignedAndUnsignedWithByteOrderAndScale()
        {
            var t = T("ABCD");
            // Int16 keeps the sign, so 0x8000 reads as -32768 instead of 32768.
            PMMTConverter.TagReadInt16(t, new[] { R(0x8000) });
            Assert.Equal("-32768", t.Value);
            t = T("BADC");
            PMMTConverter.TagReadInt16(t, new[] { R(0x1234) });
            Assert.Equal("13330", t.Value);              // 0x3412

            t = T("ABCD");
            // Uint16 reads the same bits as unsigned, so the short -25536 comes back as 40000.
            PMMTConverter.TagReadUint16(t, new[] { R(40000) });
            Assert.Equal("40000", t.Value);
            // The scaled value is raw times ScaleY divided by ScaleX, as the worked number below
            // shows.
            t = T("ABCD", scaleX: "10", scaleY: "2");
            PMMTConverter.TagReadUint16(t, new[] { R(0xFFFF) });
            Assert.Equal("13107", t.Value);              // 65535 * 2 / 10
            t = T("DCBA");
            PMMTConverter.TagReadUint16(t, new[] { R(0x0080) });
            Assert.Equal("32768", t.Value);              // 0x8000
        }

        [Fact]
        public void ThirtyTwoBitIntegers_FollowWordOrderByteOrderAndScale()
        {
            var t = T("ABCD", scaleY: "5");
            // 0xFFFF high and 0xFFFE low form 0xFFFFFFFE, which is -2 as a signed integer, and
            // ScaleY 5 gives -10.
            PMMTConverter.TagReadInt32(t, new[] { R(0xFFFF), R(0xFFFE) });
            Assert.Equal("-10", t.Value);                // -2 * 5
            t = T("DCBA");                               // 0x11223344 becomes 0x44332211
            PMMTConverter.TagReadInt32(t, new[] { R(0x1122), R(0x3344) });
            // 0x44332211 is 68*16777216 + 51*65536 + 34*256 + 17 = 1144201745.
            Assert.Equal("1144201745", t.Order);
            t = T("CDAB");                               // 12345678 (0x00BC614E), scaled in double
            PMMTConverter.TagReadInt32(t, new[] { R(0x614E), R(0x00BC) });
            Assert.Equal("12345678", t.Value);

            // For UInt32 the low-word flag works the other way round from Bitfield32: "1" puts the
            // high word in Registers[0], "0" puts it in Registers[1].
            t = T("ABCD", lw: "1");                      // Float32's word order: Registers[0] high
            PMMTConverter.TagReadUInt32(t, new[] { R(0), R(100) });
            Assert.Equal("100", t.Value);
            t = T("ABCD");
            PMMTConverter.TagReadUInt32(t, new[] { R(0), R(100) });
            Assert.Equal("6553600", t.Value);            // 100 * 65536
            t = T("ABCD", lw: "1");
            // 0x80000000 must come out as 2147483648, a value above the signed 32-bit range.
            PMMTConverter.TagReadUInt32(t, new[] { R(0x8000), R(0) });
            Assert.Equal(("2147483648", "2147483648"), (t.TagRawValue, t.Order));
            t = T("CDAB", lw: "1");                      // 0xFFFFFFFE, scaled in double
            PMMTConverter.TagReadUInt32(t, new[] { R(0xFFFE), R(0xFFFF) });
            Assert.Equal("4294967294", t.Value);
        }

        [Fact]
        public void Floats_RestoreEveryBitThroughTheByteOrders()
        {
            // With CDAB the two registers trade places, so the low word 0xE979 stored first ends
            // up after 0x42F6.
            var t = T("CDAB", lw: "1");                  // bits 0xE97942F6, words swapped to 0x42F6E979
            PMMTConverter.TagReadFloat32(t, new[] { R(0xE979), R(0x42F6) });
            Assert.Equal(123.456f, float.Parse(t.Value));
            // ScaleY 2 doubles the decoded 1.5 to 3.
            t = T("ABCD", scaleY: "2");                  // 0x3FC00000 = 1.5
            PMMTConverter.TagReadFloat32(t, new[] { R(0x0000), R(0x3FC0) });
            Assert.Equal(3f, float.Parse(t.Value));
            // The first register has its two bytes swapped (0xE979 is stored as 0x79E9), so these
            // registers decode to 123.456f only through DCAB.
            t = T("DCAB", lw: "1");                      // 123.456f (0x42F6E979) as bytes D C A B
            PMMTConverter.TagReadFloat32(t, new[] { R(0x79E9), R(0x42F6) });
            Assert.Equal(123.456f, float.Parse(t.Value));

            t = T("ABCD");                               // 0x3FF3C0CA428ABD53, lowest word first
            PMMTConverter.TagReadFloat64(t, new[] { R(0xBD53), R(0x428A), R(0xC0CA), R(0x3FF3) });
            Assert.Equal(1.2345678901, double.Parse(t.Value));
            // ScaleX divides, so 123.456 / 2 gives 61.728.
            t = T("DCBA", scaleX: "2");                  // the bytes of 123.456 (0x405EDD2F1A9FBE77) reversed
            PMMTConverter.TagReadFloat64(t, new[] { R(0x5E40), R(0x2FDD), R(0x9F1A), R(0x77BE) });
            Assert.Equal(61.728, double.Parse(t.Value));
            // ScaleY 0.1 multiplies, giving 123.456 * 0.1 = 12.3456.
            t = T("CDAB", scaleY: "0.1");                // 123.456 with its four words reversed
            PMMTConverter.TagReadFloat64(t, new[] { R(0x405E), R(0xDD2F), R(0x1A9F), R(0xBE77) });
            Assert.Equal(12.3456, double.Parse(t.Value));
        }
    }
}
