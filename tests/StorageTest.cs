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
}
