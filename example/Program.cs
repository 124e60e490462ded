/*
 * Calls the pac8084W wrapper in a fixed order against one slot and channel. It initialises the
 * slot, prints the driver version, driver date and module firmware, puts the channel in mode 3,
 * reads that mode back, and then prints the up count with its overflow and the frequency. Each
 * call's return code is printed next to its value.
 */
using System;
using pac8084WNet;

// Reads one channel of the module in one slot: slot and channel from the arguments, 0 and 0 by default.
Int32 slot = args.Length > 0 ? Int32.Parse(args[0]) : 0;
// Int32.Parse throws on a non-numeric argument, so a bad slot or channel stops the program before
// any driver call.
Int32 channel = args.Length > 1 ? Int32.Parse(args[1]) : 0;

Console.WriteLine($"Init: {pac8084W.Init(slot)}");
Console.WriteLine($"LibVersion: 0x{pac8084W.LibVersion():X4}");
// The date string can end in NUL characters (the tests allow trailing \0), so they are trimmed
// before printing.
Console.WriteLine($"LibDate: {pac8084W.LibDate().TrimEnd('\0')}");
Int16 firmware = 0;
short ret = pac8084W.FirmwareVersion(slot, ref firmware);
Console.WriteLine($"FirmwareVersion: 0x{firmware:X4} (ret {ret})");
// Setting the mode before reading it back shows whether the module accepted mode 3.
ret = pac8084W.SetChannelMode(slot, channel, 3);
Console.WriteLine($"SetChannelMode 3: ret {ret}");
short mode = 0;
ret = pac8084W.ReadChannelMode(slot, channel, ref mode);
Console.WriteLine($"ReadChannelMode: {mode} (ret {ret})");
UInt32 count = 0;
UInt16 overflow = 0;
ret = pac8084W.ReadUpCnt(slot, channel, ref count, ref overflow);
Console.WriteLine($"ReadUpCnt: {count}, overflow {overflow} (ret {ret})");
UInt32 freq = 0;
ret = pac8084W.ReadFreq(slot, channel, ref freq);
Console.WriteLine($"ReadFreq: {freq} Hz (ret {ret})");
