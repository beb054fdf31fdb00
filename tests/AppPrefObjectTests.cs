/*
 * Checks that an AppPrefObject returns its default until a value is stored, and that a new object
 * with the same key and name then reads the stored value back.
 */
using System;
using TelvoRo;
using Xunit;

namespace Tests
{
    /// <summary>
    /// xUnit runs the tests of one collection one after another, so the tests that write shared
    /// preferences in this class and in DigitalAssetManagerTests never interleave.
    /// </summary>
    [Collection("Preferences")]
    public class AppPrefObjectTests
    {
        [Fact]
        public void ValueIsTheDefaultUntilOneIsStored()
        {
            // A new random root key per run keeps values stored by earlier runs from replacing the
            // default.
            AppPrefManager.m_RootRegKey = @"Software\ProvidersTests\" + Guid.NewGuid().ToString("N");
            var pref = new AppPrefObject<double>(@"ContentExchange\PreferredVersion", "Template", 1700);
            Assert.Equal(1700, pref.Value);
            pref.Value = 1650.5;
            Assert.Equal(1650.5, new AppPrefObject<double>(@"ContentExchange\PreferredVersion", "Template", 1700).Value);
        }
    }
}
