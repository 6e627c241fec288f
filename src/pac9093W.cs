/*
 * Exposes the exports of the native pac_i9093W.dll library to .NET as public static methods of one
 * class. Each method forwards its slot, channel and value arguments unchanged to one P/Invoke
 * declaration and hands back the native Int16 result. Readback methods take ref arguments that the
 * native code writes through a pointer, so values arrive in the caller's variables while the
 * return value carries the native status. No state is kept in managed code; settings are addressed
 * on the native side by slot and channel. Two helpers turn byte buffers into strings, and one of
 * them builds the library date text.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;


namespace pac9093WNet
{
    public class pac9093W
    {

        /// <summary>
        /// Holds the P/Invoke declarations and is private, so callers reach them only through the
        /// public wrappers below. The DLL is loaded on the first call to any of them, so a missing
        /// library or export shows up at that call as DllNotFoundException or
        /// EntryPointNotFoundException rather than at startup. Each ref int or ref byte is
        /// marshalled as a pointer to the caller's variable.
        /// </summary>
        private class NativeMethods
        {
            [DllImport("pac_i9093W.dll")]
            public static extern Int16 pac_i9093W_GetFirmwareVersion(int Slot);
            [DllImport("pac_i9093W.dll")]
            public static extern Int16 pac_i9093W_GetLibVersion();
            /// <summary>
            /// The byte array is passed as a pointer to its first element with no length beside it,
            /// so the array the caller allocates is all the room the native side gets.
            /// </summary>
            [DllImport("pac_i9093W.dll")]
            public static extern void pac_i9093W_GetLibDate(byte[] libDate);

            [DllImport("pac_i9093W.dll")]
            public static extern Int16 pac_i9093W_Init(int Slot);
            [DllImport("pac_i9093W.dll")]
            public static extern Int16 pac_i9093W_SetMode(int Slot, int Channel, int Mode);
            [DllImport("pac_i9093W.dll")]
            public static extern Int16 pac_i9093W_GetMode(int Slot, int Channel, ref int Mode);
            [DllImport("pac_i9093W.dll")]
            public static extern Int16 pac_i9093W_GetLineStatus(int Slot, int Channel, ref int A_Status, ref int B_Status, ref int C_Status);
            [DllImport("pac_i9093W.dll")]
            public static extern Int16 pac_i9093W_GetIndex(int Slot, int Channel, ref int C_Index);
            [DllImport("pac_i9093W.dll")]
            public static extern Int16 pac_i9093W_SetXOR(int Slot, int Channel, int XOR);
            [DllImport("pac_i9093W.dll")]
            public static extern Int16 pac_i9093W_GetXOR(int Slot, int Channel, ref int XOR);
            [DllImport("pac_i9093W.dll")]
            public static extern Int16 pac_i9093W_Read32BitEncoder(int Slot, int Channel, ref int EncoderValue);
            [DllImport("pac_i9093W.dll")]
            public static extern Int16 pac_i9093W_ResetEncoder(int Slot, int Channel);
            [DllImport("pac_i9093W.dll")]
            public static extern Int16 pac_i9093W_SetPresetValue(int Slot, int Channel, int preset);
            [DllImport("pac_i9093W.dll")]
            public static extern Int16 pac_i9093W_GetPresetValue(int slot, int channel, ref int presetValue);
            [DllImport("pac_i9093W.dll")]
            public static extern Int16 pac_i9093W_SetLowPassFilter(int Slot, int Channel, int filter);
            [DllImport("pac_i9093W.dll")]
            public static extern Int16 pac_i9093W_GetLowPassFilter(int slot, int channel, ref int filter);

            [DllImport("pac_i9093W.dll")]
            public static extern Int16 pac_i9093W_ReadLatchedPosition(int slot, int ch, ref int Data32);
            [DllImport("pac_i9093W.dll")]
            public static extern Int16 pac_i9093W_ReadNextPosition(int slot, int ch, ref int Data32);
            [DllImport("pac_i9093W.dll")]
            public static extern Int16 pac_i9093W_SetExTrigMode(int slot, int ch, byte Mode);
            [DllImport("pac_i9093W.dll")]
            public static extern Int16 pac_i9093W_GetExTrigMode(int slot, int ch, ref byte Mode);
            [DllImport("pac_i9093W.dll")]
            public static extern Int16 pac_i9093W_SetExSignal(int slot, byte Edge);
            [DllImport("pac_i9093W.dll")]
            public static extern Int16 pac_i9093W_GetExSignal(int slot, ref byte Edge);
            [DllImport("pac_i9093W.dll")]
            public static extern Int16 pac_i9093W_SetFirstTrigPosition(int slot, int ch, int Position);
            [DllImport("pac_i9093W.dll")]
            public static extern Int16 pac_i9093W_GetFirstTrigPosition(int slot, int ch, ref int Position);
            [DllImport("pac_i9093W.dll")]
            public static extern Int16 pac_i9093W_SetTrigDistance(int slot, int ch, int Distance);
            [DllImport("pac_i9093W.dll")]
            public static extern Int16 pac_i9093W_GetTrigDistance(int slot, int ch, ref int Distance);
            [DllImport("pac_i9093W.dll")]
            public static extern Int16 pac_i9093W_SetPreTriggerSteps(int slot, int ch, byte Steps);
            [DllImport("pac_i9093W.dll")]
            public static extern Int16 pac_i9093W_GetPreTriggerSteps(int slot, int ch, ref byte Steps);
            [DllImport("pac_i9093W.dll")]
            public static extern Int16 pac_i9093W_ConfigTriggerOut(int slot, int ch,  byte enStatus);
            [DllImport("pac_i9093W.dll")]
            public static extern Int16 pac_i9093W_GetTriggerOutConfig(int slot, int ch, ref byte enStatus);
            [DllImport("pac_i9093W.dll")]
            public static extern Int16 pac_i9093W_ClearNextPosition(int slot, int ch);
        }

        /// <summary>
        /// Returns the native version value as is; its fields are not decoded here.
        /// </summary>
        public static Int16 LibVersion()
        {
            return NativeMethods.pac_i9093W_GetLibVersion();
        }

        public static Int16 FirmwareVersion(int slot)
        {
            return NativeMethods.pac_i9093W_GetFirmwareVersion(slot);
        }

        /// <summary>
        /// Fills a fresh 32-byte buffer from the native library and converts it byte for byte to
        /// text. Because the whole buffer is converted, the string is always 32 characters long: a
        /// date text of 11 bytes leaves 21 zero bytes, which come back as 21 trailing '\0'
        /// characters.
        /// </summary>
        public static string LibDate()
        {
            byte[] libDateTimeStamp = new Byte[32];
            NativeMethods.pac_i9093W_GetLibDate(libDateTimeStamp);

            return AscArr2Str(libDateTimeStamp);
        }

        /// <summary>
        /// Forwards the slot to the native init call and returns its status; nothing is cached
        /// here, so calling it again simply repeats the native call.
        /// </summary>
        public static Int16 Init(int slot)
        {
            return NativeMethods.pac_i9093W_Init(slot);
        }

        /// <summary>
        /// Mode is passed as a raw int with no range check here, so any rejection shows up only in
        /// the native status.
        /// </summary>
        public static Int16 SetChannelMode(int Slot, int Channel, int Mode)
        {
            return NativeMethods.pac_i9093W_SetMode(Slot, Channel, Mode);
        }

        /// <summary>
        /// The caller's variable is handed straight to the native code, so if the native side
        /// writes nothing, Mode keeps whatever value it held before the call.
        /// </summary>
        public static Int16 ReadChannelMode(int Slot, int Channel, ref int Mode)
        {
            return NativeMethods.pac_i9093W_GetMode(Slot, Channel, ref Mode);
        }

        public static Int16 ReadXor(int Slot, int Channel, ref int XorReg)
        {
            return NativeMethods.pac_i9093W_GetXOR(Slot, Channel, ref XorReg);
        }

        /// <summary>
        /// Writes the XOR setting for one channel; ReadXor reads the same setting back through the
        /// paired native getter.
        /// </summary>
        public static Int16 SetXor(int Slot, int Channel, int XorReg)
        {
            return NativeMethods.pac_i9093W_SetXOR(Slot, Channel, XorReg);
        }

        /// <summary>
        /// Pairs with GetPreset, which reads the same per-channel value back into a ref int.
        /// </summary>
        public static Int16 SetPreset(int Slot, int Channel, int Preset)
        {
            return NativeMethods.pac_i9093W_SetPresetValue(Slot, Channel, Preset);
        }

        public static Int16 GetPreset(int Slot, int Channel, ref int Preset)
        {
            return NativeMethods.pac_i9093W_GetPresetValue(Slot, Channel, ref Preset);
        }
        /// <summary>
        /// Pairs with GetLowPassFilter below; the filter value is passed through unchecked.
        /// </summary>
        public static Int16 SetLowPassFilter(int Slot, int Channel, int filter)
        {
            return NativeMethods.pac_i9093W_SetLowPassFilter(Slot, Channel, filter);
        }
        public static Int16 GetLowPassFilter(int Slot, int Channel, ref int filter)
        {
            return NativeMethods.pac_i9093W_GetLowPassFilter(Slot, Channel, ref filter);
        }
        /// <summary>
        /// Reads through a local that starts at 0 and copies it out afterwards, so EncoderVal is
        /// always overwritten, even when the status signals failure. If the native side writes
        /// nothing, EncoderVal ends up 0 instead of keeping its earlier value.
        /// </summary>
        public static Int16 ReadEncoder(int Slot, int Channel, ref int EncoderVal)
        {
            int val = 0;
            Int16 iRet = NativeMethods.pac_i9093W_Read32BitEncoder(Slot, Channel, ref val);
            EncoderVal = val;

            return iRet;
        }
        /// <summary>
        /// The native status is dropped and the method returns void, so the caller gets no
        /// indication of the result.
        /// </summary>
        public static void ResetEncoder(int Slot, int Channel)
        {
            NativeMethods.pac_i9093W_ResetEncoder(Slot, Channel);
        }
        /// <summary>
        /// A single native call fills all three ref values, A, B and C, together.
        /// </summary>
        public static Int16 ReadLineStatus(int Slot, int Channel, ref int A_Status, ref int B_Status, ref int C_Status)
        {

            return NativeMethods.pac_i9093W_GetLineStatus(Slot, Channel, ref A_Status, ref B_Status, ref C_Status);
        }
        /// <summary>
        /// Like ResetEncoder, this drops the native status; C_Status receives whatever the native
        /// index call writes there.
        /// </summary>
        public static void ReadIndex(int Slot, int Channel, ref int C_Status)
        {
            NativeMethods.pac_i9093W_GetIndex(Slot, Channel, ref C_Status);
        }

        public static Int16 ReadLatchedPosition(int slot, int ch, ref int Data32)
        {
            // pac_i9093W_ReadLatchedPosition
            return NativeMethods.pac_i9093W_ReadLatchedPosition(slot, ch, ref Data32);
        }

        /// <summary>
        /// Like ReadLatchedPosition, this fills a 32-bit int through a pointer and returns the
        /// native status.
        /// </summary>
        public static Int16 ReadNextPosition(int slot, int ch, ref int Data32)
        {
            // pac_i9093W_ReadNextPosition
            return NativeMethods.pac_i9093W_ReadNextPosition(slot, ch, ref Data32);
        }

        /// <summary>
        /// The trigger settings from here down take byte arguments, each marshalled as one byte, so
        /// only values from 0 to 255 can be passed.
        /// </summary>
        public static Int16 SetExTrigMode(int slot, int ch, byte Mode)
        {
            // pac_i9093W_SetExTrigMode
            return NativeMethods.pac_i9093W_SetExTrigMode(slot, ch, Mode);
        }

        public static Int16 GetExTrigMode(int slot, int ch, ref byte Mode)
        {
            // pac_i9093W_GetExTrigMode
            return NativeMethods.pac_i9093W_GetExTrigMode(slot, ch, ref Mode);
        }

        /// <summary>
        /// SetExSignal and GetExSignal take only a slot and no channel, so this edge setting is
        /// addressed per slot.
        /// </summary>
        public static Int16 SetExSignal(int slot, byte Edge)
        {
            // pac_i9093W_SetExSignal
            return NativeMethods.pac_i9093W_SetExSignal(slot, Edge);
        }

        public static Int16 GetExSignal(int slot, ref byte Edge)
        {
            // pac_i9093W_GetExSignal
            return NativeMethods.pac_i9093W_GetExSignal(slot, ref Edge);
        }

        /// <summary>
        /// Position and distance below are plain 32-bit ints, passed on without any check here.
        /// </summary>
        public static Int16 SetFirstTrigPosition(int slot, int ch, int Position)
        {
            // pac_i9093W_SetFirstTrigPosition
            return NativeMethods.pac_i9093W_SetFirstTrigPosition(slot, ch, Position);
        }

        public static Int16 GetFirstTrigPosition(int slot, int ch, ref int Position)
        {
            // pac_i9093W_GetFirstTrigPosition
            return NativeMethods.pac_i9093W_GetFirstTrigPosition(slot, ch, ref Position);
        }
        public static Int16 SetTrigDistance(int slot, int ch, int Distance)
        {
            // pac_i9093W_SetTrigDistance
            return NativeMethods.pac_i9093W_SetTrigDistance(slot, ch, Distance);
        }

        public static Int16 GetTrigDistance(int slot, int ch, ref int Distance)
        {
            // pac_i9093W_GetTrigDistance
            return NativeMethods.pac_i9093W_GetTrigDistance(slot, ch, ref Distance);
        }

        public static Int16 SetPreTriggerSteps(int slot, int ch, byte Steps)
        {
            // pac_i9093W_SetPreTriggerSteps
            return NativeMethods.pac_i9093W_SetPreTriggerSteps(slot, ch, Steps);
        }

        public static Int16 GetPreTriggerSteps(int slot, int ch, ref byte Steps)
        {
            // pac_i9093W_GetPreTriggerSteps
            return NativeMethods.pac_i9093W_GetPreTriggerSteps(slot, ch, ref Steps);
        }

        public static Int16 ConfigTriggerOut(int slot, int ch, byte enStatus)
        {
            // pac_i9093W_ConfigTriggerOut
            return NativeMethods.pac_i9093W_ConfigTriggerOut(slot, ch, enStatus);
        }

        public static Int16 GetTriggerOutConfig(int slot, int ch, ref byte enStatus)
        {
            // pac_i9093W_GetTriggerOutConfig
            return NativeMethods.pac_i9093W_GetTriggerOutConfig(slot, ch, ref enStatus);
        }

        /// <summary>
        /// Takes only slot and channel and returns the native status.
        /// </summary>
        public static Int16 ClearNextPosition(int slot, int ch)
        {
            // pac_i9093W_ClearNextPosition
            return NativeMethods.pac_i9093W_ClearNextPosition(slot, ch);
        }

        /// <summary>
        /// Re-encodes the ASCII bytes as UTF-16 and then decodes them, giving one character per
        /// input byte: {0x41, 0x42} becomes "AB". Bytes above 0x7F are not ASCII and come out as
        /// '?' through the default replacement fallback, while zero bytes stay as '\0' characters.
        /// </summary>
        private static string AscArr2Str(byte[] b)
        {
          byte[] unicodeBytes = Encoding.Convert(Encoding.ASCII, Encoding.Unicode, b);
          return UnicodeEncoding.Unicode.GetString(unicodeBytes, 0, unicodeBytes.Length);
        }

        /// <summary>
        /// Decodes the buffer as UTF-16 little-endian, two bytes per character, so {0x41, 0x00,
        /// 0x42, 0x00} gives "AB". A null buffer fails with NullReferenceException at
        /// buffer.Length, and an odd trailing byte yields a replacement character.
        /// </summary>
        public static string Arr2Str(byte[] buffer)
        {
            return (new UnicodeEncoding()).GetString(buffer, 0, buffer.Length);
        }
    }
}
