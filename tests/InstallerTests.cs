using System.IO;
using ProductInstallator.Helpers;
using ProductInstallator.WorkFlow;
using Xunit;

namespace Program.Tests
{
    // The installer's wizard and its component model are WPF (Component holds a WPF Visibility), so its Burn
    // events cannot run under Mono; what loads here is the bundle data and the wizard's texts.
    public class InstallerTests
    {
        [Fact]
        public void TheStartPageSizesComeFromTheBundleData()
        {
            File.WriteAllText(Path.Combine(Path.GetDirectoryName(typeof(BAProcessor).Assembly.Location), "BootstrapperApplicationData.xml"),
                "<BootstrapperApplicationData xmlns=\"http://schemas.microsoft.com/wix/2010/BootstrapperApplicationData\">" +
                "<WixPackageProperties Package=\"Voco\" DisplayName=\"Voco\" InstalledSize=\"3000\" PackageSize=\"1000\" />" +
                "<WixPackageProperties Package=\"Runtime\" InstalledSize=\"500\" PackageSize=\"200\" /></BootstrapperApplicationData>");
            Assert.Equal(3500, BAProcessor.Instance.GetPackageSize());
            Assert.Equal(1200, BAProcessor.Instance.GetCacheSize());
            Assert.Equal("Runtime", BadReader.Instance.BadItems["Runtime"].DisplayName);
            Assert.Equal("1.2.3", StringHelper.TrimRevision("1.2.3.4"));
        }

        [Fact]
        public void TheWizardTextsNameTheProduct()
        {
            Assert.Equal("Назад", ProductInstallator.Properties.Resources.BackButton);
            SingleAssemblyComponentResourceManager.Instance.setReplacePair("ProductName", "Voco");
            Assert.Equal("Voco успешно установлен.", ProductInstallator.Properties.Resources.EndParagraphFirstSuccess);
        }
    }
}
