/*
 * Round-trips integer settings through Storage and checks that a missing key yields the caller's
 * default.
 */
using System.Globalization;
using System.Threading;
using Xunit;

public class StorageTest
{
    [Fact]
    public void IntSettingsRoundTripAndFallBackToTheDefault()
    {
        Storage.set_int("test_setting", 42);
        Assert.Equal(42, Storage.get_int("test_setting", 0));
        Assert.Equal(7, Storage.get_int("test_missing_setting", 7));
    }

    [Fact]
    public void NegativeSettingsReadBackUnderACultureWithAnotherMinusSign()
    {
        CultureInfo before = Thread.CurrentThread.CurrentCulture;
        CultureInfo culture = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        // A culture whose minus sign is "~" checks that -5 still reads back while that culture is
        // current.
        culture.NumberFormat.NegativeSign = "~";
        try
        {
            Thread.CurrentThread.CurrentCulture = culture;
            Storage.set_int("test_negative_setting", -5);
            Assert.Equal(-5, Storage.get_int("test_negative_setting", 0));
        }
        finally
        {
            // Restoring the culture keeps it from leaking into later tests on this thread.
            Thread.CurrentThread.CurrentCulture = before;
        }
    }
}
