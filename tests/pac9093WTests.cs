/*
 * Exercises the pac9093W wrapper against the loaded pac_i9093W.dll, whose extra stub_ exports move
 * an axis and fire the external signal so that counts, latches and triggers change. xunit builds a
 * new instance per test, so the constructor calls Init(0) before each one. Because exact counts
 * such as 25 and the at-rest line levels are asserted, each test relies on Init(0) returning slot
 * 0 to its starting state.
 */
using System.Runtime.InteropServices;
using System.Text;
using pac9093WNet;
using Xunit;

// One class: the stand-in driver's state is shared by the whole process, and xunit runs the tests
// of one class one after another.
public class pac9093WTests
{
    // The device's own side, exported by the stand-in alone: turn the axis, send the external signal.
    [DllImport("pac_i9093W.dll")]
    private static extern short stub_i9093W_Move(int slot, int ch, int steps);
    /// <summary>
    /// The signal latches the axis count at that moment. LatchedPosition relies on this to tell the
    /// latch apart from the live count.
    /// </summary>
    [DllImport("pac_i9093W.dll")]
    private static extern short stub_i9093W_Signal(int slot);

    public pac9093WTests()
    {
        Assert.Equal(0, pac9093W.Init(0));
    }

    [Fact]
    public void Identity()
    {
        Assert.Equal(0x0101, pac9093W.LibVersion());
        Assert.Equal(0x0200, pac9093W.FirmwareVersion(0));
        string date = pac9093W.LibDate();
        // The 32 characters hold a three-letter month, a space-padded day and a four-digit year,
        // then NUL padding to the fixed length.
        Assert.Equal(32, date.Length);
        Assert.Matches(@"^[A-Z][a-z]{2} [ \d]\d \d{4}\0+$", date);
    }

    [Fact]
    public void InitMakesASlotReady()
    {
        int mode = 0;
        // A slot that was never initialized answers -1. The same call succeeds once Init has run
        // for that slot.
        Assert.Equal(-1, pac9093W.ReadChannelMode(7, 0, ref mode));
        Assert.Equal(0, pac9093W.Init(7));
        Assert.Equal(0, pac9093W.ReadChannelMode(7, 0, ref mode));
    }

    [Fact]
    public void ChannelSettingsReadBack()
    {
        // Each channel gets distinct values (channel 0: 1, 3, 5; channel 1: 2, 4, 6), so a read
        // that mixed up channels or fields would fail the tuple check.
        for (int ch = 0; ch < 2; ch++)
        {
            Assert.Equal(0, pac9093W.SetChannelMode(0, ch, ch + 1));
            Assert.Equal(0, pac9093W.SetXor(0, ch, ch + 3));
            Assert.Equal(0, pac9093W.SetLowPassFilter(0, ch, ch + 5));
        }
        for (int ch = 0; ch < 2; ch++)
        {
            int mode = 0, xor = 0, filter = 0;
            Assert.Equal(0, pac9093W.ReadChannelMode(0, ch, ref mode));
            Assert.Equal(0, pac9093W.ReadXor(0, ch, ref xor));
            Assert.Equal(0, pac9093W.GetLowPassFilter(0, ch, ref filter));
            Assert.Equal((ch + 1, ch + 3, ch + 5), (mode, xor, filter));
        }
    }

    [Fact]
    public void EncoderCountAndPreset()
    {
        int count = 0, preset = 0;
        stub_i9093W_Move(0, 0, 25);
        Assert.Equal(0, pac9093W.ReadEncoder(0, 0, ref count));
        Assert.Equal(25, count);

        Assert.Equal(0, pac9093W.SetPreset(0, 0, 100));
        Assert.Equal(0, pac9093W.GetPreset(0, 0, ref preset));
        Assert.Equal(100, preset);
        // ResetEncoder loads the preset rather than zero, so after 25 steps the count becomes 100.
        pac9093W.ResetEncoder(0, 0);
        pac9093W.ReadEncoder(0, 0, ref count);
        Assert.Equal(100, count);
    }

    [Fact]
    public void LineStatusAndIndex()
    {
        int a = -1, b = -1, c = -1, index = -1;
        Assert.Equal(0, pac9093W.ReadLineStatus(0, 0, ref a, ref b, ref c));
        pac9093W.ReadIndex(0, 0, ref index);
        // At rest A and B read low while C and the index read high. Two steps later all four are
        // inverted: (1, 1, 0, 0).
        Assert.Equal((0, 0, 1, 1), (a, b, c, index));

        stub_i9093W_Move(0, 0, 2);
        Assert.Equal(0, pac9093W.ReadLineStatus(0, 0, ref a, ref b, ref c));
        pac9093W.ReadIndex(0, 0, ref index);
        Assert.Equal((1, 1, 0, 0), (a, b, c, index));
    }

    [Fact]
    public void LatchedPosition()
    {
        byte mode = 0, edge = 0;
        int latched = 0;
        Assert.Equal(0, pac9093W.SetExTrigMode(0, 0, 1));
        Assert.Equal(0, pac9093W.GetExTrigMode(0, 0, ref mode));
        Assert.Equal(0, pac9093W.SetExSignal(0, 2));
        Assert.Equal(0, pac9093W.GetExSignal(0, ref edge));
        Assert.Equal((1, 2), (mode, edge));

        // Move 40, latch, move 7 more: the live count is 47, but the latched value stays 40.
        stub_i9093W_Move(0, 0, 40);
        stub_i9093W_Signal(0);
        stub_i9093W_Move(0, 0, 7);
        Assert.Equal(0, pac9093W.ReadLatchedPosition(0, 0, ref latched));
        Assert.Equal(40, latched);
    }

    [Fact]
    public void PositionTrigger()
    {
        int first = 0, distance = 0, next = 0;
        byte steps = 0, enabled = 0;
        Assert.Equal(0, pac9093W.SetFirstTrigPosition(0, 0, 10));
        Assert.Equal(0, pac9093W.SetTrigDistance(0, 0, 5));
        Assert.Equal(0, pac9093W.SetPreTriggerSteps(0, 0, 3));
        Assert.Equal(0, pac9093W.ConfigTriggerOut(0, 0, 1));
        Assert.Equal(0, pac9093W.GetFirstTrigPosition(0, 0, ref first));
        Assert.Equal(0, pac9093W.GetTrigDistance(0, 0, ref distance));
        Assert.Equal(0, pac9093W.GetPreTriggerSteps(0, 0, ref steps));
        Assert.Equal(0, pac9093W.GetTriggerOutConfig(0, 0, ref enabled));
        Assert.Equal((10, 5, 3, 1), (first, distance, steps, enabled));

        // Before any motion the next trigger is the first position, 10. After moving to 12 it has
        // passed 10, so the next is 10 + 5 = 15. Clearing returns it to 10.
        Assert.Equal(0, pac9093W.ReadNextPosition(0, 0, ref next));
        Assert.Equal(10, next);
        stub_i9093W_Move(0, 0, 12);
        pac9093W.ReadNextPosition(0, 0, ref next);
        Assert.Equal(15, next);
        Assert.Equal(0, pac9093W.ClearNextPosition(0, 0));
        pac9093W.ReadNextPosition(0, 0, ref next);
        Assert.Equal(10, next);
    }

    [Fact]
    public void Arr2StrReadsUtf16()
    {
        // Encoding.Unicode is UTF-16 little-endian, so each character is two bytes.
        Assert.Equal("encoder", pac9093W.Arr2Str(Encoding.Unicode.GetBytes("encoder")));
    }

    [Fact]
    public void ChannelOutOfRange()
    {
        int mode = 0, count = 42, index = 7;
        // Channel 3 is rejected with -2. ReadEncoder still writes its output (42 becomes 0), while
        // ReadIndex leaves its 7 untouched.
        Assert.Equal(-2, pac9093W.ReadChannelMode(0, 3, ref mode));
        Assert.Equal(-2, pac9093W.ReadEncoder(0, 3, ref count));
        Assert.Equal(0, count);
        pac9093W.ReadIndex(0, 3, ref index);
        Assert.Equal(7, index);
    }
}
