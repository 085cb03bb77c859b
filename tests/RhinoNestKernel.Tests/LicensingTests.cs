/*
 * Tests for the licence gate, the licence-text validator, the licence manager and the setup
 * dialog. Private fields and methods of the dialog are reached by reflection through Field and
 * Call. LicenseGate.Checker is a shared object: the validator configures it, and the dialog writes
 * into it as its boxes change. The manager keeps its values in the user registry, so a second
 * manager reads back what the first one wrote.
 */
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CurveHelpers;
using DevComponents.DotNetBar.Controls;
using Rhino.PlugIns;
using RhinoNestKernel.Licensing;
using Xunit;

namespace RhinoNestKernel.Tests
{
    public class LicensingTests
    {
        /// <summary>
        /// These flags reach private instance members, which is where the dialog keeps its
        /// controls, worker and handlers.
        /// </summary>
        private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

        private static T Field<T>(object owner, string name)
        {
            // An unknown name makes GetField return null, and the call then throws.
            return (T)owner.GetType().GetField(name, Private).GetValue(owner);
        }

        private static object Call(object owner, string name, params object[] args)
        {
            // The arguments go straight to Invoke. The method's return value is passed back, or
            // null for a void method.
            return owner.GetType().GetMethod(name, Private).Invoke(owner, args);
        }

        /// <summary>
        /// Every contact property and the licence key are set, because the activation request needs
        /// all of them.
        /// </summary>
        private static void FillContact(LicenseManager manager, string key)
        {
            manager.UserName = "Ada";
            manager.Company = "Looms";
            manager.Email = "ada@looms.example";
            manager.Address = "555-0100";
            manager.Phone = "S3874";
            manager.LicenseKey = key;
        }

        [Fact]
        public void LicenceGateRefusesAndReportsItsStatus()
        {
            // The gate's static manager field is cleared, so GetLicenseStatus starts without a
            // manager.
            var manager = typeof(LicenseGate).GetField("manager", BindingFlags.Static | BindingFlags.NonPublic);
            manager.SetValue(null, null);
            Assert.Equal(Alignment.Spread, LicenseGate.GetLicenseStatus());
            // The field is cleared again, so CheckLicense also starts without a manager.
            manager.SetValue(null, null);
            Assert.False(LicenseGate.CheckLicense());
            Assert.False(LicenseGate.IsLicensed);
            // With no licence, the checker is neither in evaluation mode nor marked invalid.
            Assert.False(LicenseGate.Checker.IsEvaluationMode());
            Assert.False(LicenseGate.Checker.IsInvalidLicense());
        }

        [Theory]
        [InlineData("")]
        [InlineData("user;code1;code2")]
        public void ValidatorRejectsTextWithoutFourParts(string text)
        {
            // Empty text and text with three ';'-separated parts both give ErrorShowMessage.
            Assert.Equal(ValidateResult.ErrorShowMessage, LicenseValidator.ValidateLicense(text, out LicenseData data));
        }

        [Fact]
        public void ValidatorFillsTheDataAndConfiguresTheManagerWhichStillRefuses()
        {
            // The text splits on ';' into four parts.
            string text = "user;computer-key-0123;machine;tail";
            Assert.Equal(ValidateResult.Success, LicenseValidator.ValidateLicense(text, out LicenseData data));
            Assert.Equal(text, data.ProductLicense);
            // The serial number is the first 15 characters of the text.
            Assert.Equal("user;computer-k", data.SerialNumber);
            Assert.Equal(ResourceStrings.PluginTitle, data.LicenseTitle);
            Assert.Equal(LicenseBuildType.Release, data.BuildType);
            Assert.NotNull(data.ProductIcon);
            // Validation also configures the shared checker, taking the second part as the
            // computer key and the third as the machine name.
            Assert.True(LicenseGate.Checker.IsConfigured);
            Assert.Equal("computer-key-0123", LicenseGate.Checker.ComputerKey);
            Assert.Equal("machine", LicenseGate.Checker.MachineName);
            // Being configured does not give the checker a valid licence.
            Assert.False(LicenseGate.Checker.HasValidLicense());
        }

        [Fact]
        public void ManagerKeepsContactFieldsAndTheProtectedKeyInTheRegistry()
        {
            // Each property is written to the registry as it is set.
            var writer = new LicenseManager();
            FillContact(writer, "KEY-123");
            writer.ComputerKey = "CK-9";
            // The values stored in the registry differ from the plain key and computer key that
            // were given.
            Assert.NotEqual("KEY-123", RegistryStore.GetUserRegistryValue(StringResources.ReadString(3826)));
            Assert.NotEqual("CK-9", RegistryStore.GetUserRegistryValue(StringResources.ReadString(3849)));

            // A new manager reads its values back from the registry.
            var reader = new LicenseManager();
            Assert.Equal("Ada", reader.UserName);
            Assert.Equal("Looms", reader.Company);
            Assert.Equal("ada@looms.example", reader.Email);
            Assert.Equal("555-0100", reader.Address);
            Assert.Equal("S3874", reader.Phone);
            // Without a valid licence a new manager puts its default key back in place.
            Assert.Equal(StringResources.ReadString(10342), reader.LicenseKey);
            // The computer key comes back as it was given.
            Assert.Equal("CK-9", reader.ComputerKey);
        }

        [Fact]
        public void DialogWalksThroughItsStepsAsTheContactFormFills()
        {
            using (var dialog = new LicenseSetupDlg())
            {
                dialog.Show();
                // DoEvents lets the dialog's load and layout messages run before the controls are
                // read.
                Application.DoEvents();
                var countries = Field<ComboBoxEx>(dialog, "countryCombo");
                var contact = Field<GroupPanel>(dialog, "userInfoGroup");
                var activation = Field<GroupPanel>(dialog, "activationGroup");
                // The country list is filled with 238 entries.
                Assert.Equal(238, countries.Items.Count);
                // The contact group stays hidden until both a name and a company are entered.
                Assert.False(contact.Visible);

                Field<TextBoxX>(dialog, "nameBox").Text = "Ada";
                Field<TextBoxX>(dialog, "companyBox").Text = "Looms";
                // With a name and a company, the contact group shows, but activation stays hidden.
                Assert.True(contact.Visible);
                Assert.False(activation.Visible);

                // The e-mail must hold both marker strings of the string table.
                Field<TextBoxX>(dialog, "emailBox").Text = StringResources.ReadString(11094) + "ada" + StringResources.ReadString(11097);
                Field<TextBoxX>(dialog, "phoneBox").Text = "555-0100";
                Assert.False(activation.Visible);
                // Choosing a country completes the form, and the activation group appears.
                countries.SelectedIndex = 3;
                Assert.True(activation.Visible);
                // The chosen country reaches the checker's Phone property through FromDisplayText.
                Assert.Equal(CurveHelpers.LicenseManager.FromDisplayText(countries.Text), LicenseGate.Checker.Phone);
                using (var reopened = new LicenseSetupDlg())
                {
                    // Filled as a reopened dialog is once a licence is on record.
                    reopened.Show();
                    Call(reopened, "LoadFieldValues");
                    // The reopened dialog restores country index 3.
                    Assert.Equal(3, Field<ComboBoxEx>(reopened, "countryCombo").SelectedIndex);
                }

                // Clearing the company hides activation again, while the contact group stays
                // visible.
                Field<TextBoxX>(dialog, "companyBox").Text = string.Empty;
                Assert.True(contact.Visible);
                Assert.False(activation.Visible);
            }
        }

        [Fact]
        public void DialogNormalisesTheKeyAndActivationIsRefused()
        {
            using (var dialog = new LicenseSetupDlg())
            {
                dialog.Show();
                Application.DoEvents();
                // Typing 40ab leaves AB as the checker's key and selects the product-key option.
                Field<TextBoxX>(dialog, "licenseKeyBox").Text = "40ab";
                Assert.Equal("AB", LicenseGate.Checker.LicenseKey);
                Assert.True(Field<RadioButton>(dialog, "productKeyRadio").Checked);

                // The refused key is not reported invalid, so activation stores the keys without
                // asking the server, and the next check refuses again: no message box is shown.
                Call(dialog, "OnActivateClicked", null, System.EventArgs.Empty);
                // The test waits up to 30 seconds for the dialog to clear its worker field. It
                // pumps messages meanwhile, so the worker's completion can run on this thread.
                var deadline = System.DateTime.Now.AddSeconds(30);
                while (Field<System.ComponentModel.BackgroundWorker>(dialog, "activationWorker") != null && System.DateTime.Now < deadline)
                    Application.DoEvents();
                Assert.Null(Field<System.ComponentModel.BackgroundWorker>(dialog, "activationWorker"));
                Assert.False(LicenseGate.Checker.HasValidLicense());
                Assert.False(LicenseGate.IsLicensed);
            }
        }

        [Fact]
        public void ActivationRequestNeedsEveryField()
        {
            using (var dialog = new LicenseSetupDlg())
            {
                var checker = LicenseGate.Checker;
                FillContact(checker, "AB");
                // With every field filled, the request repeats the template entry once for each
                // field.
                string request = (string)Call(dialog, "BuildActivationRequest");
                // One entry of the template for each of the seven fields.
                Assert.Equal(string.Concat(Enumerable.Repeat(StringResources.ReadString(11422), 7)), request);

                // Configuring with two empty values leaves fields missing, so the request becomes
                // the empty string.
                checker.Configure("AB", string.Empty, string.Empty);
                Assert.Equal(string.Empty, (string)Call(dialog, "BuildActivationRequest"));
            }
        }
    }
}
