using System.Collections.Generic;
using Obtano.Service;
using Obtano.Service.Components.Gain.ViewModels;
using Xunit;

namespace Program.Tests
{
    // ServiceManager and its windows are WPF; what loads under Mono is the logic they rest on.
    public class ObtanoServiceTests
    {
        [Fact]
        public void AGainChangeCarriesTheOldAndTheNewValue()
        {
            GainManager gain = GainManager.Instance;
            gain.Gain = 30;
            var seen = new List<string>();
            gain.GainChanged += (sender, e) => seen.Add(gain.OldGain + "->" + gain.Gain);
            gain.Gain = 55;
            gain.Gain = 55;
            Assert.Equal(new[] { "30->55" }, seen);
        }

        [Fact]
        public void SignalSettingsReportOnlyChanges()
        {
            var settings = new ServiceSettings();
            var seen = new List<string>();
            settings.SignalTypeChanged += (sender, e) => seen.Add("type " + settings.SignalType);
            settings.SignalLevelChanged += (sender, e) => seen.Add("level " + settings.SignalLevel);
            settings.Changed += (sender, e) => seen.Add("changed");
            settings.SignalType = SignalType.Normal;
            settings.SignalType = SignalType.Low;
            settings.SignalLevel = 40;
            settings.SignalLevel = 40;
            Assert.Equal(new[] { "type Low", "changed", "level 40", "changed" }, seen);
        }
    }
}
