using CurveHelpers;
using Rhino.PlugIns;
using RhinoNestKernel.Licensing;
using Xunit;

namespace RhinoNestKernel.Tests
{
    public class LicensingTests
    {
        [Fact]
        public void LicenceGateRefuses()
        {
            Assert.False(LicenseGate.IsLicensed);
            Assert.Equal(Alignment.Spread, LicenseGate.GetLicenseStatus());
        }

        [Fact]
        public void DialogShows()
        {
            using (var dialog = new LicenseSetupDlg())
            {
                dialog.Show();
                Assert.True(dialog.Visible);
            }
        }
    }
}
