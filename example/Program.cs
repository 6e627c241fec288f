/*
 * Initializes slot 0, prints the library and firmware identity, sets channel 0 to mode 1 and reads
 * it back, then prints the encoder count and line status. Each call's return code is printed
 * beside any value it fills.
 */
using System;
using pac9093WNet;

const int slot = 0, channel = 0;

Console.WriteLine($"Init: {pac9093W.Init(slot)}");
Console.WriteLine($"LibVersion: {pac9093W.LibVersion()}");
Console.WriteLine($"FirmwareVersion: {pac9093W.FirmwareVersion(slot)}");
// The date comes back padded with NUL characters to a fixed length, so trimming them keeps them
// out of the console.
Console.WriteLine($"LibDate: {pac9093W.LibDate().TrimEnd('\0')}");

int mode = 0;
Console.WriteLine($"SetChannelMode: {pac9093W.SetChannelMode(slot, channel, 1)}");
Console.WriteLine($"ReadChannelMode: {pac9093W.ReadChannelMode(slot, channel, ref mode)}, mode {mode}");

int count = 0, a = 0, b = 0, c = 0;
Console.WriteLine($"ReadEncoder: {pac9093W.ReadEncoder(slot, channel, ref count)}, count {count}");
Console.WriteLine($"ReadLineStatus: {pac9093W.ReadLineStatus(slot, channel, ref a, ref b, ref c)}, A {a} B {b} C {c}");
