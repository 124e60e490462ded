/*
 * Exposes a slot-addressed counter and frequency board's driver as static methods that forward to
 * native functions in pac_i8084W.dll, declared in the nested LANNOTRA class. Most readers pass an
 * Int32 by reference to the driver, then keep only its low 16 bits in the caller's short or
 * UInt16. They return the driver's Int16 status, except where the native function returns void or
 * the wrapper drops the result. No state is held on the managed side; every setting lives in the
 * driver and board.
 */
using System;
using System.Text;

namespace pac8084WNet
{
    public class pac8084W
    {
        static public Int16 LibVersion()
        {
            return LANNOTRA.pac_i8084W_GetLibVersion();
        }
        /// <summary>
        /// The driver writes the firmware value into firmware; the Int16 it returns is passed back
        /// unchanged.
        /// </summary>
        static public Int16 FirmwareVersion(int slot, ref Int16 firmware)
        {
            return LANNOTRA.pac_i8084W_GetFirmwareVersion(slot, ref firmware);
        }
        static public String LibDate()
        {
            // The buffer is zero-filled and fixed at 32 bytes, so the driver must write no more
            // than 32 bytes; the native call returns nothing to check.
            Byte[] LibDate = new Byte[32];
            LANNOTRA.pac_i8084W_GetLibDate(LibDate);
            // The result is always 32 characters long: if the driver writes 10 date bytes, the
            // string holds those 10 characters followed by 22 '\0' characters from the untouched
            // zero bytes.
            return AscArr2Str(LibDate);
        }
        // Common ------------------------------
        static public Int16 Init(Int32 slot)
        {
            return LANNOTRA.pac_i8084W_InitDriver(slot);
        }

        static public Int16 SetLED(Int32 slot, UInt32 led)
        {
            return 0;
        }
        static private String AscArr2Str(Byte[] b)
        {
            // Converts the ASCII bytes to UTF-16, two bytes per character, and decodes all
            // b.Length * 2 bytes of the result; any bytes past the driver's terminator are included
            // as they stand.
            return System.Text.UnicodeEncoding.Unicode.GetString(System.Text.Encoding.Convert(Encoding.ASCII, System.Text.UnicodeEncoding.Unicode, b), 0, b.Length * 2);
        }
        /// <summary>
        /// Reads buffer as little-endian UTF-16, unlike AscArr2Str, which expects ASCII:
        /// {0x41,0x00,0x42,0x00} gives "AB". Each decoded character is appended to the result in
        /// order.
        /// </summary>
        static public String Arr2Str(Byte[] buffer)
        {
            char[] character = new UnicodeEncoding().GetChars(buffer);
            string content = "";
            for (int i = 0; i < character.Length; i++)
            {
                content = content + Convert.ToString(character[i]);
            }
            return content;
        }
        //---------------------------------------------
        static public short SetChannelMode(Int32 Slot, Int32 Channel, short Mode)
        {
            // Mode is passed to the native Int16 parameter without conversion.
            return LANNOTRA.pac_i8084W_SetChannelMode(Slot, Channel, Mode);
        }
        static public short ReadChannelMode(Int32 Slot, Int32 Channel, ref short Mode)
        {
            // The driver writes a full Int32, so a local receives it before it is narrowed into
            // the caller's short.
            Int32 pMode = 0;
            short ret = LANNOTRA.pac_i8084W_ReadChannelMode(Slot, Channel, ref pMode);
            // Masking keeps bits 0–15 and the unchecked cast reinterprets them as signed:
            // 0x00010002 gives 2, and 0x0000FFFF gives -1. The other readers narrow the same way.
            Mode = (short)(pMode & 0xFFFF);
            return ret;
        }
        static public void RecoverDefaultSetting(Int32 Slot)
       {
           // The native function returns void, so this wrapper gives callers no status.
           LANNOTRA.pac_i8084W_RecoverDefaultSetting(Slot);
	    }       
        static public short ReadPulseDir(Int32 Slot, Int32 Channel, ref Int32 Cnt32U, ref short Overflow)
        {
            Int32 pOverFlow=0;
            // Cnt32U goes straight to the driver as a signed Int32; only the overflow value passes
            // through a local and is narrowed.
            short ret = LANNOTRA.pac_i8084W_ReadCntPulseDir(Slot, Channel, ref Cnt32U, ref pOverFlow);
            Overflow = (short)(pOverFlow & 0xFFFF);
            return ret;
        }
        static public short ReadUpDown(Int32 Slot, Int32 Channel, ref Int32 Cnt32U, ref short Overflow)
        {
            Int32 pOverFlow = 0;
            short ret = LANNOTRA.pac_i8084W_ReadCntUpDown(Slot, Channel, ref Cnt32U, ref pOverFlow);
            Overflow = (short)(pOverFlow & 0xFFFF);
            return ret;
        }
        /// <summary>
        /// Returns the frequency as an unsigned integer; ReadFreqFloat calls a separate export that
        /// gives the value as a float.
        /// </summary>
        static public short ReadFreq(Int32 Slot, Int32 Channel,ref UInt32 Freq)
        {
             return LANNOTRA.pac_i8084W_ReadFreq(Slot, Channel, ref Freq);
        }
        static public short ReadFreqFloat(Int32 Slot, Int32 Channel, ref float Freq)
        {
             return LANNOTRA.pac_i8084W_ReadFreq_Float(Slot, Channel, ref Freq);
        }
       static public short ReadUpCnt(Int32 Slot, Int32 Channel, ref UInt32 Cnt32U, ref UInt16 OverFlow)
        {
             // This reader is the only one that takes an unsigned count and a UInt16 overflow.
             Int32 pOverFlow=0;
            short ret = LANNOTRA.pac_i8084W_ReadCntUp(Slot, Channel, ref Cnt32U, ref pOverFlow);
            // After masking, the value is always between 0 and 65535, so Convert.ToUInt16 cannot
            // throw here; 0x00012345 gives 0x2345.
            OverFlow = Convert.ToUInt16(pOverFlow & 0xFFFF);
            return ret;
        }
        static public short ReadABPhase(Int32 Slot, Int32 Channel, ref Int32 Cnt32U, ref short Overflow)
        {
            Int32 pOverFlow=0;
            // Cnt32U is passed by reference directly, as in the pulse/direction and up/down
            // readers.
            short ret = LANNOTRA.pac_i8084W_ReadCntABPhase(Slot, Channel, ref Cnt32U, ref pOverFlow);
            Overflow = (short)(pOverFlow & 0xFFFF);
            return ret;
        }
        static public void ClrCnt(Int32 Slot, Int32 Channel)
        {
            // The native function returns Int16, but this wrapper discards it, so a failed clear
            // is not reported.
            LANNOTRA.pac_i8084W_ClrCnt(Slot,Channel);
        }
        static public void ClrAllCnt(Int32 Slot)
        {
            // Clears by slot alone with one native call, and also discards the native Int16
            // result.
            LANNOTRA.pac_i8084W_ClrCnt_All(Slot);
        }
        static public short ReadXor(Int32 Slot, Int32 Channel, ref short XorReg)
        {
            Int32 pXorReg=0;
            // The driver reports the channel's XOR register as an Int32; only its low 16 bits
            // reach XorReg.
            short ret= LANNOTRA.pac_i8084W_ReadXorRegister(Slot,Channel,ref pXorReg);
            XorReg = (short)(pXorReg & 0xFFFF);
            return ret;
        }
        static public short SetXor(Int32 Slot, Int32 Channel, short XorReg)
        {        
            // XorReg is passed unchanged to the native Int16 parameter.
            return LANNOTRA.pac_i8084W_SetXorRegister(Slot, Channel, XorReg);
        }
        static public short ReadLowPassFilter_Us(Int32 Slot, Int32 Channel, ref UInt16 Us)
        {
            // Us is a UInt16 on both sides, so no narrowing takes place.
            return LANNOTRA.pac_i8084W_ReadLowPassFilter_Us(Slot, Channel, ref Us);
        }
        static public short SetLowPassFilter_Us(Int32 Slot, Int32 Channel, UInt16 Us)
        {
            return LANNOTRA.pac_i8084W_SetLowPassFilter_Us(Slot, Channel, Us);
        }
        static public void ReadLowPassFilter_Status(Int32 Slot, Int32 Channel, ref short Status)
        {
            Int32 pStatus=0;
            // The native function returns void, so whether the read succeeded is not reported;
            // Status gets whatever pStatus holds afterwards, which is 0 if the driver leaves it
            // untouched.
            LANNOTRA.pac_i8084W_ReadLowPassFilter_Status(Slot, Channel, ref pStatus);
            Status = (short)(pStatus & 0xFFFF);
        }
        static public void SetLowPassFilter_Status(Int32 Slot, Int32 Channel, Int16 Status)
        {
            LANNOTRA.pac_i8084W_SetLowPassFilter_Status(Slot, Channel, Status);
        }
        static public void ReadFreqMode(Int32 Slot, Int32 Channel, ref short Mode)
        {
            Int32 pMode=0;
            // As with the filter status, nothing is returned to the caller, and Mode is 0 if the
            // driver writes nothing.
            LANNOTRA.pac_i8084W_ReadFreqMode(Slot, Channel, ref pMode);
            Mode = (short)(pMode & 0xFFFF);
        }
        static public void SetFreqMode(Int32 Slot, Int32 Channel, short Mode)
        {
            LANNOTRA.pac_i8084W_SetFreqMode(Slot, Channel, Mode);
        }
        static public UInt16 ReadFreqTimeoutValue(Int32 Slot, Int32 Channel)
        {
            // Returns the driver's UInt16 directly, so the caller gets the timeout value itself
            // rather than a status code.
            return LANNOTRA.pac_i8084W_ReadFreqTimeoutValue(Slot, Channel);
        }
        static public void SetFreqTimeoutValue(Int32 Slot, Int32 Channel, UInt16 TimeOutValue)
        {
            LANNOTRA.pac_i8084W_SetFreqTimeoutValue(Slot, Channel, TimeOutValue);
        }
        static public short ReadDI_Xor(Int32 Slot, ref short DI)
        {
            Int32 pDI = 0;
            // Reads the whole slot rather than one channel; the low 16 bits of pDI become DI.
            short ret= LANNOTRA.pac_i8084W_ReadDI_Xor(Slot, ref pDI);
            DI = (short)(pDI & 0xFFFF);
            return ret;
        }

        static public short ReadDI_XorLPF(Int32 Slot, ref short DI)
        {
            Int32 pDI=0;
            // Uses a separate native export from ReadDI_Xor but narrows the Int32 result to DI the
            // same way.
            short ret= LANNOTRA.pac_i8084W_ReadDI_XorLPF(Slot, ref pDI);
            DI = (short)(pDI & 0xFFFF);
            return ret;
        }
        /// <summary>
        /// Returns the native Int16 status, as the other readers do.
        /// </summary>
        static public short GetEdgeMode(Int32 Slot, Int32 Channel, ref short Mode)
        {
            Int32 pMode=0;
            // The driver's edge mode is masked to 16 bits before it is stored in Mode.
            short ret= LANNOTRA.pac_i8084W_GetEdgeDetectMode(Slot, Channel, ref pMode);
            Mode = (short)(pMode & 0xFFFF);
            return ret;
        }
        static public void SetEdgeMode(Int32 Slot, Int32 Channel, short Mode)
        {
            // The short Mode is widened to the native Int32 parameter, so -1 arrives as
            // 0xFFFFFFFF. The native Int16 result is discarded.
            LANNOTRA.pac_i8084W_SetEdgeDetectMode(Slot, Channel, Mode);
        }
        static public short WriteEEP(Int32 slot, Int32 addr, short data)
        {
            // data is sign-extended to the native Int32 value, so -2 is sent as 0xFFFFFFFE.
            return LANNOTRA.pac_i8084W_EepWriteWord(slot, addr, data);
        }

        static public short ReadEEP(Int32 slot, Int32 addr, ref short data)
        {
            Int32 pdata=0;
            short ret= LANNOTRA.pac_i8084W_EepReadWord(slot, addr, ref pdata);
            // The cast drops the upper 16 bits without a mask, which gives the same result as the
            // masked readers: 0x12345678 becomes 0x5678.
            data = (short)pdata;
            return ret;
        }

        /// <summary>
        /// Holds every P/Invoke declaration; each one binds by name to a pac_i8084W.dll export with
        /// default marshaling, and each ref argument is passed as a pointer to the managed
        /// variable.
        /// </summary>
        private class LANNOTRA
        {
            // Declare DLL ----------------------------
            [System.Runtime.InteropServices.DllImport("pac_i8084W.dll")] 
            public static extern Int16 pac_i8084W_GetLibVersion();
            [System.Runtime.InteropServices.DllImport("pac_i8084W.dll")]
            public static extern Int16 pac_i8084W_GetFirmwareVersion(int slot, ref Int16 firmware);
            /// <summary>
            /// The Byte array is marshaled as a pointer to its first element, so the driver writes
            /// directly into the caller's buffer; no length is passed.
            /// </summary>
            [System.Runtime.InteropServices.DllImport("pac_i8084W.dll")] 
            public static extern void pac_i8084W_GetLibDate(Byte[] libDate);
            [System.Runtime.InteropServices.DllImport("pac_i8084W.dll")] 
            public static extern Int16 pac_i8084W_InitDriver(Int32 Slot);
            [System.Runtime.InteropServices.DllImport("pac_i8084W.dll")] 
            public static extern Int16 pac_i8084W_SetChannelMode(Int32 Slot, Int32 Channel, Int16 Mode);
            [System.Runtime.InteropServices.DllImport("pac_i8084W.dll")] 
            public static extern Int16 pac_i8084W_ReadCntABPhase(Int32 Slot, Int32 Channel, ref Int32 Cnt32U, ref Int32 Overflow);
            [System.Runtime.InteropServices.DllImport("pac_i8084W.dll")] 
            public static extern Int16 pac_i8084W_ReadCntPulseDir(Int32 Slot, Int32 Channel, ref Int32 Cnt32U, ref Int32 Overflow);
            [System.Runtime.InteropServices.DllImport("pac_i8084W.dll")] 
            public static extern Int16 pac_i8084W_ReadCntUpDown(Int32 Slot, Int32 Channel, ref Int32 Cnt32U, ref Int32 Overflow);
            [System.Runtime.InteropServices.DllImport("pac_i8084W.dll")] 
            public static extern Int16 pac_i8084W_ReadFreq(Int32 Slot, Int32 Channel, ref UInt32 Freq);
            [System.Runtime.InteropServices.DllImport("pac_i8084W.dll")]
            public static extern Int16 pac_i8084W_ReadFreq_Float(Int32 Slot, Int32 Channel, ref float Freq);
            /// <summary>
            /// Unlike the other counter reads, the count is declared UInt32 while the overflow is
            /// still Int32.
            /// </summary>
            [System.Runtime.InteropServices.DllImport("pac_i8084W.dll")] 
            public static extern Int16 pac_i8084W_ReadCntUp(Int32 Slot, Int32 Channel, ref UInt32 Cnt32U, ref Int32 OverFlow);
            [System.Runtime.InteropServices.DllImport("pac_i8084W.dll")] 
            public static extern Int16 pac_i8084W_ClrCnt(Int32 Slot, Int32 Channel);
            [System.Runtime.InteropServices.DllImport("pac_i8084W.dll")] 
            public static extern Int16 pac_i8084W_ClrCnt_All(Int32 Slot);
            [System.Runtime.InteropServices.DllImport("pac_i8084W.dll")] 
            public static extern void pac_i8084W_RecoverDefaultSetting(Int32 Slot);
            [System.Runtime.InteropServices.DllImport("pac_i8084W.dll")] 
            public static extern Int16 pac_i8084W_ReadXorRegister(Int32 Slot, Int32 Channel, ref Int32 XorReg);
            [System.Runtime.InteropServices.DllImport("pac_i8084W.dll")] 
            public static extern Int16 pac_i8084W_SetXorRegister(Int32 Slot, Int32 Channel, Int16 XorReg);
            [System.Runtime.InteropServices.DllImport("pac_i8084W.dll")] 
            public static extern Int16 pac_i8084W_ReadChannelMode(Int32 Slot, Int32 Channel, ref Int32 Mode);
            [System.Runtime.InteropServices.DllImport("pac_i8084W.dll")] 
            public static extern Int16 pac_i8084W_ReadLowPassFilter_Us(Int32 Slot, Int32 Channel, ref UInt16 Us);
            [System.Runtime.InteropServices.DllImport("pac_i8084W.dll")] 
            public static extern Int16 pac_i8084W_SetLowPassFilter_Us(Int32 Slot, Int32 Channel, UInt16 Us);
            [System.Runtime.InteropServices.DllImport("pac_i8084W.dll")] 
            public static extern void pac_i8084W_ReadLowPassFilter_Status(Int32 Slot, Int32 Channel, ref Int32 Status);
            [System.Runtime.InteropServices.DllImport("pac_i8084W.dll")] 
            public static extern void pac_i8084W_SetLowPassFilter_Status(Int32 Slot, Int32 Channel, Int16 Status);
            [System.Runtime.InteropServices.DllImport("pac_i8084W.dll")] 
            public static extern void pac_i8084W_ReadFreqMode(Int32 Slot, Int32 Channel, ref Int32 Mode);
           [System.Runtime.InteropServices.DllImport("pac_i8084W.dll")] 
            public static extern void pac_i8084W_SetFreqMode(Int32 Slot, Int32 Channel, Int16 Mode);
            /// <summary>
            /// The timeout is the return value itself rather than an out parameter.
            /// </summary>
            [System.Runtime.InteropServices.DllImport("pac_i8084W.dll")] 
            public static extern UInt16 pac_i8084W_ReadFreqTimeoutValue(Int32 Slot, Int32 Channel);
            [System.Runtime.InteropServices.DllImport("pac_i8084W.dll")] 
            public static extern void pac_i8084W_SetFreqTimeoutValue(Int32 Slot, Int32 Channel, UInt16 TimeOutValue);
            [System.Runtime.InteropServices.DllImport("pac_i8084W.dll")] 
            public static extern Int16 pac_i8084W_ReadDI_Xor(Int32 Slot, ref Int32 DI);
            [System.Runtime.InteropServices.DllImport("pac_i8084W.dll")] 
            public static extern Int16 pac_i8084W_ReadDI_XorLPF(Int32 Slot, ref Int32 DI);
            /// <summary>
            /// Declared with an Int32 edge mode, while its wrapper takes a short and widens it.
            /// </summary>
            [System.Runtime.InteropServices.DllImport("pac_i8084W.dll")] 
            public static extern Int16 pac_i8084W_SetEdgeDetectMode(Int32 Slot, Int32 Channel, Int32 EdgeMode);
            [System.Runtime.InteropServices.DllImport("pac_i8084W.dll")] 
            public static extern Int16 pac_i8084W_GetEdgeDetectMode(Int32 Slot, Int32 Channel, ref Int32 EdgeMode);
            [System.Runtime.InteropServices.DllImport("pac_i8084W.dll")] 
            public static extern Int16 pac_i8084W_EepWriteWord(Int32 Slot, Int32 Addr, Int32 Value);
            /// <summary>
            /// Value is written as an Int32, which ReadEEP then truncates to 16 bits.
            /// </summary>
            [System.Runtime.InteropServices.DllImport("pac_i8084W.dll")] 
            public static extern Int16 pac_i8084W_EepReadWord(Int32 Slot, Int32 Addr, ref Int32 Value);
        }
    }
}
