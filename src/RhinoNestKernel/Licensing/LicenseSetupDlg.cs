/*
 * Runs a three-step license setup form: choose a license type, fill in contact details, then
 * activate. RefreshDialog reads the license state from LicenseGate.Checker, copies the stored
 * contact values into the fields and picks which step to show. ShowStep shows or hides the group
 * panels and resizes the form to fit them. The contact-field handlers write each edit back to the
 * checker and validate again on every change, so the visible step follows the form's completeness.
 * The initializing flag keeps the radio handlers quiet until OnFormLoad ends.
 */
#region

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CurveHelpers;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using DevComponents.Editors;

#endregion

namespace RhinoNestKernel.Licensing
{
    public partial class LicenseSetupDlg : Form
    {
        /// <summary>
        /// Extra pixels added to every height ShowStep computes for the form.
        /// </summary>
        private const int DialogPadding = 10;
        private readonly string savedCountry;
        /// <summary>
        /// True from the constructor until the end of OnFormLoad; both radio handlers return at
        /// once while it is set.
        /// </summary>
        private bool initializing;
        private BackgroundWorker activationWorker;
        private BackgroundWorker updateWorker;
        private IContainer components;
        private FlowLayoutPanel contentPanel;
        private GroupPanel licenseTypeGroup;
        private LabelX productKeyLabel;
        private TextBoxX licenseKeyBox;
        private PictureBox licenseStatusIcon;
        private RadioButton evaluationRadio;
        private RadioButton otherLicenseRadio;
        private RadioButton productKeyRadio;
        private GroupPanel userInfoGroup;
        private PictureBox contactStatusIcon;
        private TextBoxX phoneBox;
        private LabelX phoneLabel;
        private ComboBoxEx countryCombo;
        private ComboItem countryItem;
        private TextBoxX emailBox;
        private TextBoxX companyBox;
        private TextBoxX nameBox;
        private LabelX countryLabel;
        private LabelX emailLabel;
        private LabelX companyLabel;
        private LabelX contactHintLabel;
        private LabelX nameLabel;
        private GroupPanel activationGroup;
        private ProgressBarX activationProgress;
        private LabelX activationStatusLabel;
        private PictureBox activationIcon;
        private ButtonX activateButton;
        private ButtonX sizeReferenceButton;
        private ButtonX closeButton;
        private StyleManager styleManager;

        public LicenseSetupDlg()
        {
            // Set before InitializeComponent so that checked-state changes raised while the
            // designer builds the controls reach the radio handlers with the flag already set.
            initializing = true;
            InitializeComponent();

            licenseTypeGroup.Text = RNLocalization.Localize.sStep_1___Select_license_type;
            userInfoGroup.Text = RNLocalization.Localize.sStep_2___User_Information;
            activationGroup.Text = RNLocalization.Localize.sStep_3_Activation;
            evaluationRadio.Text = RNLocalization.Localize.sEvaluation_License;
            productKeyRadio.Text = RNLocalization.Localize.sI_have_my_Product_Key;
            contactHintLabel.Text = RNLocalization.Localize.sPlease_fill_in_the_contact_form;
            nameLabel.Text = RNLocalization.Localize.sName;
            companyLabel.Text = RNLocalization.Localize.sCompany;
            emailLabel.Text = RNLocalization.Localize.sEmail;
            phoneLabel.Text = RNLocalization.Localize.sPhone;
            countryLabel.Text = RNLocalization.Localize.sCountry;
            activateButton.Text = RNLocalization.Localize.sActivate;
        }

        /// <summary>
        /// Shared by all instances and used by ApplyActivatedState to make the activation message
        /// bold.
        /// </summary>
        private static readonly Font boldFont = new Font(StringResources.ReadString(12984), 8, FontStyle.Bold);

        /// <summary>
        /// Picks a step from the license state: step 0 when CheckExistingLicense fails, step 1 when
        /// the contact form is incomplete, step 2 when it is complete. Always returns true.
        /// </summary>
        public bool RefreshDialog()
        {
            if (CheckExistingLicense())
            {
                // Step 1 is shown before the fields load, so the layout already has the contact
                // group while LoadFieldValues sets the text boxes.
                ShowStep(1);
                LoadFieldValues();
                if (ValidateContactForm())
                {
                    bool ok = ApplyActivatedState();
                    ShowStep(2);
                }
                else
                {
                    ShowStep(1);
                }
            }
            else
            {
                ShowStep(0);
            }
            return true;
        }

        /// <summary>
        /// Values other than 0, 1 and 2 change nothing. Each step's height adds the visible groups,
        /// two heights of sizeReferenceButton and DialogPadding; for example a 100-pixel license
        /// group and a 23-pixel button give 100 + 46 + 10 = 156 for step 0.
        /// </summary>
        private void ShowStep(int switchInt)
        {
            int displayContent = sizeReferenceButton.Height*2;
            if (switchInt == 0)
            {
                userInfoGroup.Visible = false;
                activationGroup.Visible = false;
                activateButton.Visible = false;
                Height = contentPanel.Height = licenseTypeGroup.Height + displayContent + DialogPadding;
            }
            // Steps 0 and 1 hide the activate button; step 2 shows it only when the checker
            // reports no valid license.
            if (switchInt == 1)
            {
                userInfoGroup.Visible = true;
                activationGroup.Visible = false;
                activateButton.Visible = false;
                Height = contentPanel.Height = licenseTypeGroup.Height + userInfoGroup.Height + displayContent + DialogPadding;
            }
            if (switchInt == 2)
            {
                if (LicenseGate.Checker.HasValidLicense())
                {
                    activationStatusLabel.Text = RNLocalization.Localize.sYour_license_has_been_activated__Enjoy_RhinoNest_;
                    activationIcon.Image = Icons.ICO_OK;
                    activateButton.Visible = false;
                }
                else
                {
                    activationStatusLabel.Text = RNLocalization.Localize.sPlease_click_on_Activate_button___;
                    activationIcon.Image = Icons.ICO_KO;
                    activateButton.Visible = true;
                }
                userInfoGroup.Visible = true;
                activationGroup.Visible = true;
                // Step 2 adds 6 more pixels beyond the padding used by the other steps.
                Height = contentPanel.Height = licenseTypeGroup.Height + userInfoGroup.Height +
                                     activationGroup.Height + displayContent + DialogPadding + 6;
            }
        }


        /// <summary>
        /// Also runs ValidateLicense on the checker before asking about the result. Returns true
        /// when the checker reports the license as either invalid or valid; otherwise it shows the
        /// key prompt as a watermark and a KO icon.
        /// </summary>
        private bool CheckExistingLicense()
        {
            string strProductKey = LicenseGate.Checker.ValidateLicense();

            if ((LicenseGate.Checker.IsInvalidLicense()) ||
                (LicenseGate.Checker.HasValidLicense()))
            {
                licenseStatusIcon.Image = Icons.ICO_OK;
                return true;
            }
            licenseKeyBox.WatermarkText = RNLocalization.Localize.sPlease_type_your_Product_Key_here___;
            licenseStatusIcon.Image = Icons.ICO_KO;
        
            return false;
        }

        /// <summary>
        /// Returns false and shows the activate button only when the checker reports neither a
        /// valid nor an invalid license; in both other cases it shows the activated message in bold
        /// with an OK icon.
        /// </summary>
        private bool ApplyActivatedState()
        {
            if (!LicenseGate.Checker.HasValidLicense())
            {
                if (!LicenseGate.Checker.IsInvalidLicense())
                {
                    activateButton.Visible = true;
                    return false;
                }
            }

            activationIcon.Image = Icons.ICO_OK;
            // Fixed width set together with the bold font applied just below.
            activationStatusLabel.Width = 340;
            activationStatusLabel.Text = RNLocalization.Localize.sLicense_Activated__Enjoy_RhinoNest_;
            activationStatusLabel.Font = boldFont;
            activateButton.Visible = false;
            return true;
        }


        /// <summary>
        /// The combo must be filled before RefreshDialog, because LoadFieldValues finds the stored
        /// country by searching the combo's items.
        /// </summary>
        private void OnFormLoad(object sender, EventArgs e)
        {
            PopulateCountryCombo();
            RefreshDialog();
            // A stored registry value equal to one resource string selects the third radio button;
            // any other value, or no value, leaves the designer's choice unchanged.
            string strTrialMode = RegistryStore.GetUserRegistryValue(StringResources.ReadString(11081));
            if (!string.IsNullOrEmpty(strTrialMode))
            {
                if (strTrialMode == StringResources.ReadString(11088))
                {
                    otherLicenseRadio.Checked = true;
                }
            }
            initializing = false;
        }

        /// <summary>
        /// Note the crossed names: phoneBox is filled from the checker's Address, and the country
        /// is matched against the checker's Phone.
        /// </summary>
        private void LoadFieldValues()
        {
            nameBox.Text = LicenseGate.Checker.UserName;
            companyBox.Text = LicenseGate.Checker.Company;
            emailBox.Text = LicenseGate.Checker.Email;
            phoneBox.Text = LicenseGate.Checker.Address;
            // With an empty Phone the combo keeps its current selection.
            if (!string.IsNullOrEmpty(LicenseGate.Checker.Phone))
            {
                int index = 0;
                // Compares each item's display text, converted through FromDisplayText, with the
                // stored value; if nothing matches, index stays 0 and the first country is
                // selected.
                for (int i = 0; i < countryCombo.Items.Count; i++)
                {
                    if (CurveHelpers.LicenseManager.FromDisplayText(countryCombo.Items[i].ToString()) == LicenseGate.Checker.Phone)
                    {
                        index = i;
                        break;
                    }
                }
                countryCombo.SelectedIndex = index;
            }
        }

        private void HideActivateIfActivated()
        {
            if (LicenseGate.Checker.HasValidLicense())
            {
                activateButton.Visible = false;
            }
        }

        /// <summary>
        /// Acts only when this button becomes checked, so the matching uncheck event from the other
        /// radio does nothing here.
        /// </summary>
        private void OnProductKeyRadioChanged(object sender, EventArgs e)
        {
            if (initializing)
            {
                return;
            }
            if (!productKeyRadio.Checked)
            {
                return;
            }
            licenseKeyBox.Visible = productKeyRadio.Checked;
            productKeyLabel.Visible = productKeyRadio.Checked;
            // Records the key choice under the same registry name that OnFormLoad reads.
            bool ok = RegistryStore.SetUserRegistryValue(StringResources.ReadString(11081), StringResources.ReadString(11091));
            RefreshDialog();
        }

        private void OnEvaluationRadioChanged(object sender, EventArgs e)
        {
            if (initializing)
            {
                return;
            }
            if (!evaluationRadio.Checked)
            {
                return;
            }

            // Clears the stored key before refreshing, so RefreshDialog sees the checker without a
            // product key.
            LicenseGate.Checker.ClearLicenseKey();
            productKeyLabel.Visible = false;
            licenseKeyBox.Visible = false;
            bool case3 = RefreshDialog();
        }


        /// <summary>
        /// Each keystroke updates the checker and may resize the form by switching between steps 1
        /// and 2.
        /// </summary>
        private void OnNameChanged(object sender, EventArgs e)
        {
            LicenseGate.Checker.UserName = nameBox.Text;
            if (ValidateContactForm())
            {
                ShowStep(2);
            }
            else
            {
                ShowStep(1);
            }
        }

        /// <summary>
        /// The icon is set to KO first, so any early return leaves it KO; only a form that passes
        /// every check shows OK.
        /// </summary>
        private bool ValidateContactForm()
        {
            contactStatusIcon.Image = Icons.ICO_KO;
            if (string.IsNullOrEmpty(nameBox.Text))
                return false;
            if (string.IsNullOrEmpty(companyBox.Text))
                return false;
            if (string.IsNullOrEmpty(emailBox.Text))
                return false;
            // The email must contain both resource strings as substrings; their order and position
            // are not checked.
            if (!emailBox.Text.Contains(StringResources.ReadString(11094)))
                return false;
            if (!emailBox.Text.Contains(StringResources.ReadString(11097)))
                return false;
            if (string.IsNullOrEmpty(phoneBox.Text))
                return false;
            // SelectedIndex is -1 when no country is chosen.
            if (countryCombo.SelectedIndex == -1)
                return false;
            contactStatusIcon.Image = Icons.ICO_OK;
            return true;
        }

        private void OnCompanyChanged(object sender, EventArgs e)
        {
            LicenseGate.Checker.Company = companyBox.Text;
            if (ValidateContactForm())
            {
                ShowStep(2);
            }
            else
            {
                ShowStep(1);
            }
        }

        private void OnPhoneChanged(object sender, EventArgs e)
        {
            // The phone box text is stored in the checker's Address, matching the way
            // LoadFieldValues fills this box.
            LicenseGate.Checker.Address = phoneBox.Text;
            if (ValidateContactForm())
            {
                ShowStep(2);
            }
            else
            {
                ShowStep(1);
            }
        }

        private void OnEmailChanged(object sender, EventArgs e)
        {
            LicenseGate.Checker.Email = emailBox.Text;
            if (ValidateContactForm())
            {
                ShowStep(2);
            }
            else
            {
                ShowStep(1);
            }
        }
    }
}
