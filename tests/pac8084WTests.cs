/*
 * xUnit tests for the pac8084W wrapper over the native pac_i8084W library. stub_i8084W_Input feeds
 * pulses or a frequency into a slot and channel. Most tests follow the same pattern: feed input or
 * write a setting, then read it back through the wrapper and compare the value and the return
 * code. A return of 0 means success, and an out-of-range slot or channel gives a negative code.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Xunit;

namespace pac8084WNet.Tests
{
    // One class, so xunit runs these one at a time; the stand-in's state lasts the whole run, so
    // each test also keeps to a slot or channel of its own.
    public class pac8084WTests
    {
        // The stand-in's own input call: a signal of pulses at hz on one channel.
        [DllImport("pac_i8084W.dll")]
        static extern Int16 stub_i8084W_Input(Int32 slot, Int32 channel, Int32 pulses, UInt32 hz);

        [Fact]
        public void DriverAndModuleInfo()
        {
            Assert.Equal(0, pac8084W.Init(0));
            Assert.True(pac8084W.LibVersion() > 0);
            DateTime built = File.GetLastWriteTime(Path.Combine(AppContext.BaseDirectory, "pac_i8084W.dll.so"));
            // The expected prefix is the month abbreviation, then the day right-aligned in two
            // characters, then the year, in invariant culture. Day 5 gives " 5" with a leading
            // space. The test depends on the library's date matching the write time of
            // pac_i8084W.dll.so.
            Assert.StartsWith(String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:MMM} {1,2} {0:yyyy}", built, built.Day), pac8084W.LibDate());
            // After the date there must be a time in hh:mm:ss form, followed by any number of
            // trailing NULs.
            Assert.Matches(@" \d\d:\d\d:\d\d\0*$", pac8084W.LibDate());
            Int16 firmware = 0;
            Assert.Equal(0, pac8084W.FirmwareVersion(0, ref firmware));
            // In this setup the firmware version read from the module equals the library version.
            Assert.Equal(pac8084W.LibVersion(), firmware);
        }

        [Fact]
        public void ChannelMode()
        {
            short mode = 0;
            Assert.Equal(0, pac8084W.SetChannelMode(1, 2, 3));
            Assert.Equal(0, pac8084W.ReadChannelMode(1, 2, ref mode));
            Assert.Equal(3, mode);
        }

        [Fact]
        public void CountersGiveCountAndOverflow()
        {
            // Two inputs of Int32.MaxValue give 2^32 - 2 pulses, and the extra 7 brings the total
            // to 2^32 + 5. The low 32 bits therefore hold 5 and the overflow holds 1.
            stub_i8084W_Input(2, 0, Int32.MaxValue, 0);
            stub_i8084W_Input(2, 0, Int32.MaxValue, 0);
            stub_i8084W_Input(2, 0, 7, 0); // 2^32 + 5
            UInt32 up = 0;
            UInt16 upOverflow = 0;
            Int32 cnt = 0;
            short overflow = 0;
            // All four counter readers report the same total for channel 0. The unsigned one gives
            // a UInt32 and UInt16, the others give an Int32 and short.
            Assert.Equal(0, pac8084W.ReadUpCnt(2, 0, ref up, ref upOverflow));
            Assert.Equal((5u, (UInt16)1), (up, upOverflow));
            Assert.Equal(0, pac8084W.ReadPulseDir(2, 0, ref cnt, ref overflow));
            Assert.Equal((5, (short)1), (cnt, overflow));
            // The outputs are reset before each read so a passing assert cannot rest on values
            // left by the previous call.
            cnt = 0; overflow = 0;
            Assert.Equal(0, pac8084W.ReadUpDown(2, 0, ref cnt, ref overflow));
            Assert.Equal((5, (short)1), (cnt, overflow));
            cnt = 0; overflow = 0;
            Assert.Equal(0, pac8084W.ReadABPhase(2, 0, ref cnt, ref overflow));
            Assert.Equal((5, (short)1), (cnt, overflow));
        }

        [Fact]
        public void CountingBelowZeroMasksOverflow()
        {
            // A total of -1 pulses is read by the signed reader as -1 with overflow -1. ReadUpCnt
            // gives the same bits unsigned: UInt32.MaxValue, with 65535 as the overflow. Return
            // codes are not checked here.
            stub_i8084W_Input(2, 1, -1, 0);
            Int32 cnt = 0;
            short overflow = 0;
            pac8084W.ReadUpDown(2, 1, ref cnt, ref overflow);
            Assert.Equal((-1, (short)-1), (cnt, overflow));
            UInt32 up = 0;
            UInt16 upOverflow = 0;
            pac8084W.ReadUpCnt(2, 1, ref up, ref upOverflow);
            Assert.Equal((UInt32.MaxValue, (UInt16)65535), (up, upOverflow));
        }

        [Fact]
        public void Frequency()
        {
            // Zero pulses at 1500 Hz, so only the frequency readers see anything. The integer and
            // float readers must agree.
            stub_i8084W_Input(3, 0, 0, 1500);
            UInt32 freq = 0;
            float freqFloat = 0;
            Assert.Equal(0, pac8084W.ReadFreq(3, 0, ref freq));
            Assert.Equal(1500u, freq);
            Assert.Equal(0, pac8084W.ReadFreqFloat(3, 0, ref freqFloat));
            Assert.Equal(1500f, freqFloat);
        }

        [Fact]
        public void Clearing()
        {
            stub_i8084W_Input(4, 0, 10, 0);
            stub_i8084W_Input(4, 1, 20, 0);
            UInt32 cnt = 0;
            UInt16 overflow = 0;
            // ClrCnt clears only channel 0, so channel 1 keeps its 20. ClrAllCnt then clears every
            // channel of slot 4.
            pac8084W.ClrCnt(4, 0);
            pac8084W.ReadUpCnt(4, 0, ref cnt, ref overflow);
            Assert.Equal(0u, cnt);
            pac8084W.ReadUpCnt(4, 1, ref cnt, ref overflow);
            Assert.Equal(20u, cnt);
            pac8084W.ClrAllCnt(4);
            pac8084W.ReadUpCnt(4, 1, ref cnt, ref overflow);
            Assert.Equal(0u, cnt);
        }

        [Fact]
        public void XorRegister()
        {
            short xorReg = 0;
            Assert.Equal(0, pac8084W.SetXor(5, 0, 1));
            Assert.Equal(0, pac8084W.ReadXor(5, 0, ref xorReg));
            Assert.Equal(1, xorReg);
        }

        [Fact]
        public void LowPassFilter()
        {
            UInt16 us = 0;
            short status = 0;
            Assert.Equal(0, pac8084W.SetLowPassFilter_Us(5, 1, 100));
            Assert.Equal(0, pac8084W.ReadLowPassFilter_Us(5, 1, ref us));
            Assert.Equal(100, us);
            pac8084W.SetLowPassFilter_Status(5, 1, 1);
            pac8084W.ReadLowPassFilter_Status(5, 1, ref status);
            Assert.Equal(1, status);
        }

        [Fact]
        public void FrequencyModeAndTimeout()
        {
            short mode = 0;
            pac8084W.SetFreqMode(5, 2, 1);
            pac8084W.ReadFreqMode(5, 2, ref mode);
            Assert.Equal(1, mode);
            pac8084W.SetFreqTimeoutValue(5, 2, 500);
            // Unlike the other readers, ReadFreqTimeoutValue returns the value itself rather than
            // filling a ref argument.
            Assert.Equal(500, pac8084W.ReadFreqTimeoutValue(5, 2));
        }

        [Fact]
        public void DigitalInputs()
        {
            short di = 0;
            // With the XOR set on channels 0 and 3 and no input on slot 6, bits 0 and 3 of the
            // digital input are set, giving 0b1001 = 9. The filtered read gives the same bits.
            pac8084W.SetXor(6, 0, 1);
            pac8084W.SetXor(6, 3, 1);
            Assert.Equal(0, pac8084W.ReadDI_Xor(6, ref di));
            Assert.Equal(0b1001, di);
            di = 0;
            Assert.Equal(0, pac8084W.ReadDI_XorLPF(6, ref di));
            Assert.Equal(0b1001, di);
        }

        [Fact]
        public void EdgeMode()
        {
            short mode = 0;
            pac8084W.SetEdgeMode(5, 3, 2);
            Assert.Equal(0, pac8084W.GetEdgeMode(5, 3, ref mode));
            Assert.Equal(2, mode);
            // Slot 8 is out of range, so the call returns a negative code.
            Assert.True(pac8084W.GetEdgeMode(8, 0, ref mode) < 0);
        }

        [Fact]
        public void Eeprom()
        {
            short data = 0;
            Assert.Equal(0, pac8084W.WriteEEP(5, 10, 1234));
            Assert.Equal(0, pac8084W.ReadEEP(5, 10, ref data));
            Assert.Equal(1234, data);
            // A negative value also survives the round trip through the EEPROM as a short.
            Assert.Equal(0, pac8084W.WriteEEP(5, 11, -2));
            Assert.Equal(0, pac8084W.ReadEEP(5, 11, ref data));
            Assert.Equal(-2, data);
        }

        [Fact]
        public void RecoverDefaultSettingUndoesSettings()
        {
            pac8084W.SetChannelMode(7, 0, 2);
            pac8084W.SetXor(7, 0, 1);
            pac8084W.SetLowPassFilter_Us(7, 0, 50);
            pac8084W.SetLowPassFilter_Status(7, 0, 1);
            pac8084W.SetFreqMode(7, 0, 1);
            pac8084W.SetFreqTimeoutValue(7, 0, 100);
            pac8084W.SetEdgeMode(7, 0, 1);
            pac8084W.RecoverDefaultSetting(7);
            // The outputs start at nonzero values so that a zero can only come from the read
            // calls.
            short mode = -1, xorReg = -1, status = -1, freqMode = -1, edge = -1;
            UInt16 us = 1;
            pac8084W.ReadChannelMode(7, 0, ref mode);
            pac8084W.ReadXor(7, 0, ref xorReg);
            pac8084W.ReadLowPassFilter_Us(7, 0, ref us);
            pac8084W.ReadLowPassFilter_Status(7, 0, ref status);
            pac8084W.ReadFreqMode(7, 0, ref freqMode);
            pac8084W.GetEdgeMode(7, 0, ref edge);
            // After RecoverDefaultSetting, every setting changed above, including the frequency
            // timeout, must read back as 0.
            Assert.Equal(new int[7], new int[] { mode, xorReg, us, status, freqMode, edge, pac8084W.ReadFreqTimeoutValue(7, 0) });
        }

        [Fact]
        public void Arr2StrDecodesUtf16()
        {
            // Encoding.Unicode produces UTF-16 little-endian bytes, which Arr2Str must decode back
            // into the same string.
            Assert.Equal("Slot 3", pac8084W.Arr2Str(Encoding.Unicode.GetBytes("Slot 3")));
        }

        [Fact]
        public void OutOfRangeGivesNegativeCode()
        {
            short mode = 0;
            // 8 is rejected both as a slot and as a channel.
            Assert.True(pac8084W.Init(8) < 0);
            Assert.True(pac8084W.ReadChannelMode(8, 0, ref mode) < 0);
            Assert.True(pac8084W.SetChannelMode(0, 8, 1) < 0);
        }
    }
}
