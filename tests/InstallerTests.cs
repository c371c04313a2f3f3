using ProductInstallator.Helpers;
using ProductInstallator.WorkFlow;
using Xunit;

namespace Program.Tests
{
    // The installer's wizard and its component model are WPF (Component holds a WPF Visibility), so its Burn
    // events cannot run under Mono; what loads here is the bundle data and the wizard's texts.
    public class InstallerTests
    {
        // The bundle data the installer ships beside ProductInstallator.dll.
        [Fact]
        public void TheStartPageSizesComeFromTheBundleData()
        {
            Assert.Equal(314572800, BAProcessor.Instance.GetPackageSize());
            Assert.Equal(157286400, BAProcessor.Instance.GetCacheSize());
            Assert.Equal("Voco", BadReader.Instance.BadItems["Voco"].DisplayName);
            Assert.Equal("1.2.3", StringHelper.TrimRevision("1.2.3.4"));
        }

        // The wizard's start names the product before any text is read.
        [Fact]
        public void TheWizardTextsNameTheProduct()
        {
            SingleAssemblyComponentResourceManager.Instance.setReplacePair("ProductName", "Voco");
            Assert.Equal("Voco успешно установлен.", ProductInstallator.Properties.Resources.EndParagraphFirstSuccess);
            Assert.Equal("Назад", ProductInstallator.Properties.Resources.BackButton);
        }
    }
}
