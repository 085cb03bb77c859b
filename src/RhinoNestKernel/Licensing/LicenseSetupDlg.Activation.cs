/*
 * Handles the activation side of the license setup dialog. Edits in the key box and country list
 * become values on LicenseGate.Checker, and online activation runs on a BackgroundWorker, with a
 * web-based fallback when the outcome is an invalid license. activationWorker is the shared state
 * that marks an activation in progress: OnActivateClicked creates it and OnActivationCompleted
 * clears it once it finishes. The initializing flag lets code set radio buttons without
 * OnPluginLicenseChecked acting on the change.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Rhino.PlugIns;
using Rhino.Commands;
using Rhino.Geometry;
using Rhino;
using Rhino.DocObjects;

using CommandResult = Rhino.Commands.Result;
using System.ComponentModel;
using RNLocalization;
using CurveHelpers;

namespace RhinoNestKernel.Licensing
{
    public partial class LicenseSetupDlg : Form
    {
        private void OnLicenseTypeChanged(object sender, EventArgs e)
        {
            // The combo text is mapped to a phone value. An empty result leaves Checker and the
            // shown step unchanged.
            string phone = CurveHelpers.LicenseManager.FromDisplayText(countryCombo.Text);
            if (!string.IsNullOrEmpty(phone))
            {
                LicenseGate.Checker.Phone = phone;
                // Step 2 is shown only when the contact form validates, otherwise step 1, so the
                // user stays on the form until it is complete.
                if (ValidateContactForm())
                {
                    ShowStep(2);
                    return;
                }
                ShowStep(1);
            }
        }

        void OnActivateClicked(object sender, EventArgs e)
        {
            // A click while a worker exists only requests cancellation. activationWorker goes back
            // to null in OnActivationCompleted, so a later click starts a new activation.
            if (activationWorker != null)
            {
                activationWorker.CancelAsync();
                return;
            }

            activationWorker = new System.ComponentModel.BackgroundWorker();
            activationWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(OnActivationCompleted);
            activationWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(OnActivationDoWork);
            activationWorker.WorkerSupportsCancellation = true;

            // The status label and progress indicator swap visibility here and swap back in
            // OnActivationCompleted.
            activationStatusLabel.Visible = false;
            activationProgress.Visible = true;
            activationProgress.Text = Localize.sConnecting_to_IXVANOR_Solutions_Server___;

            activationWorker.RunWorkerAsync();
        }

        private void OnActivationDoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on a worker thread, so it touches no controls. All UI updates happen in
            // OnActivationCompleted.
            LicenseGate.Checker.ActivateLicense();
        }

        private void OnConnectionCheckDoWork(object sender, DoWorkEventArgs e)
        {
            RhinoApp.WriteLine(StringResources.ReadString(11100));
            // In evaluation mode only the first message is written.
            if (LicenseGate.Checker.IsEvaluationMode())
                return;
            RhinoApp.WriteLine(StringResources.ReadString(11137));
        }

        private void OnActivationCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            activationStatusLabel.Visible = true;
            activationProgress.Visible = false;

            HideActivateIfActivated();

            // The web fallback is offered only when there is no valid license and the checker
            // reports the license as invalid. Any other failure just ends the activation.
            if (!LicenseGate.Checker.HasValidLicense())
            {
                if (LicenseGate.Checker.IsInvalidLicense())
                {
                    if (MessageBox.Show(Localize.sIs_not_possible_to_connect_to_IXVANOR_Solutions_Server__Do_you_want_to_activate_by_web_,
                        Localize.sActivation_fail,
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        try
                        {
                            // If opening the resource string directly throws Win32Exception, it is
                            // retried as the argument of a second resource string. If both fail, a
                            // support message is shown and the method returns at once.
                            System.Diagnostics.Process.Start(StringResources.ReadString(11164));
                        }
                        catch (System.ComponentModel.Win32Exception)
                        {
                            try
                            {
                                System.Diagnostics.Process.Start(StringResources.ReadString(11245), StringResources.ReadString(11164));
                            }
                            catch (System.ComponentModel.Win32Exception)
                            {
                                MessageBox.Show(Localize.sIs_not_possible_to_activate_the_license_by_web__Please_contact_to_support_ellevel_com, Localize.sRhinoNest);
                                return;
                            }
                        }

                        string request_code = string.Empty;
                        // PromptForInput writes back the text even on Cancel, so the computer key
                        // is set only when the result is OK.
                        if (PromptForInput(StringResources.ReadString(11270),
                            StringResources.ReadString(11289),
                            ref request_code) == DialogResult.OK)
                        {
                            LicenseGate.Checker.ComputerKey = request_code;
                            RefreshDialog();
                        }
                    }
                }
            }

            // Removing a freshly created delegate works because delegates compare equal by target
            // and method. This unhooks the handlers added in OnActivateClicked before the worker
            // is dropped.
            activationWorker.RunWorkerCompleted -= new System.ComponentModel.RunWorkerCompletedEventHandler(OnActivationCompleted);
            activationWorker.DoWork -= new System.ComponentModel.DoWorkEventHandler(OnActivationDoWork);

            activationWorker = null;
        }

        /// <summary>
        /// Builds the request as one string of field/value pairs, in this order: license key, user
        /// name, company, email, address, phone and machine name. The first pair is led by '?' and
        /// each later pair by the separator. If any field equals string.Empty, the whole result is
        /// string.Empty. The checks compare only with string.Empty, so a null value passes them.
        /// </summary>
        string BuildActivationRequest()
        {
            string attributes = "";
            string user_name_field = StringResources.ReadString(11334);
            string license_key_field = StringResources.ReadString(11343);
            string company_field = StringResources.ReadString(11350);
            string email_field = StringResources.ReadString(11365);
            string address_field = StringResources.ReadString(11374);
            string phone_field = StringResources.ReadString(11385);
            string machine_name_field = StringResources.ReadString(11400);
            string separator = StringResources.ReadString(11419);

            if (LicenseGate.Checker.LicenseKey != string.Empty)
                attributes = string.Format(attributes + StringResources.ReadString(11422), '?', license_key_field, LicenseGate.Checker.LicenseKey);
            else
                return string.Empty;
            if (LicenseGate.Checker.UserName != string.Empty)
                attributes = string.Format(attributes + StringResources.ReadString(11422), separator, user_name_field, LicenseGate.Checker.UserName);
            else
                return string.Empty;
            if (LicenseGate.Checker.Company != string.Empty)
                attributes = string.Format(attributes + StringResources.ReadString(11422), separator, company_field, LicenseGate.Checker.Company);
            else
                return string.Empty;
            if (LicenseGate.Checker.Email != string.Empty)
                attributes = string.Format(attributes + StringResources.ReadString(11422), separator, email_field, LicenseGate.Checker.Email);
            else
                return string.Empty;
            if (LicenseGate.Checker.Address != string.Empty)
                attributes = string.Format(attributes + StringResources.ReadString(11422), separator, address_field, LicenseGate.Checker.Address);
            else
                return string.Empty;
            if (LicenseGate.Checker.Phone != string.Empty)
                attributes = string.Format(attributes + StringResources.ReadString(11422), separator, phone_field, LicenseGate.Checker.Phone);
            else
                return string.Empty;
            if (LicenseGate.Checker.MachineName != string.Empty)
                attributes = string.Format(attributes + StringResources.ReadString(11422), separator, machine_name_field, LicenseGate.Checker.MachineName);
            else
                return string.Empty;

            return attributes;
        }

        private void OnLicenseKeyChanged(object sender, EventArgs e)
        {
            string x = licenseKeyBox.Text;

            // initializing stays true while the radio is checked, so OnPluginLicenseChecked
            // returns without acting on this change.
            initializing = true;
            productKeyRadio.Checked = true;
            initializing = false;

            x = x.ToUpper();
            // A leading "40" is stripped after upper-casing. For example, "40ab" becomes "40AB"
            // and then "AB", while "4" or "41X" is kept as is.
            if (x.Length > 1)
            {
                if (x[0] == '4')
                {
                    if (x[1] == '0')
                        x = x.Substring(2);

                }
            }

            x = x.Replace(StringResources.ReadString(11443), StringResources.ReadString(11091));
            x = x.Replace(StringResources.ReadString(11446), string.Empty);
            x = x.Replace(StringResources.ReadString(11449), string.Empty);
            x = x.Replace(StringResources.ReadString(11452), string.Empty);
            LicenseGate.Checker.LicenseKey = x;
            // The computer key is cleared whenever the key text changes, so one from an earlier
            // key is not kept. The bool from RefreshDialog is not used.
            LicenseGate.Checker.ComputerKey = string.Empty;
            bool res = RefreshDialog();
        }

        /// <summary>
        /// Shows a small modal input box owned by Rhino's main window. value is both the initial
        /// text and, on return, whatever the box holds, whatever button closed it.
        /// </summary>
        DialogResult PromptForInput(string title, string promptText, ref string value)
        {
            Form form = new Form();
            Label label = new Label();
            TextBox textBox = new TextBox();
            Button buttonOk = new Button();
            Button buttonCancel = new Button();

            form.Text = title;
            label.Text = promptText;
            textBox.Text = value;
            buttonOk.Text = Localize.sOk;
            buttonCancel.Text = Localize.sCancel;
            buttonOk.DialogResult = DialogResult.OK;
            buttonCancel.DialogResult = DialogResult.Cancel;

            label.SetBounds(9, 20, 372, 13);
            textBox.SetBounds(12, 36, 372, 20);
            buttonOk.SetBounds(228, 72, 75, 23);
            buttonCancel.SetBounds(309, 72, 75, 23);

            label.AutoSize = true;
            textBox.Anchor |= AnchorStyles.Right;
            buttonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

            form.ClientSize = new Size(396, 107);
            form.Controls.AddRange(new Control[] { label, textBox, buttonOk, buttonCancel });
            // The label is AutoSize, so its Right reflects the text width once it is added. The
            // width is the larger of 300 and label.Right plus DialogPadding. For example, if that
            // sum is 280, the width becomes 300.
            form.ClientSize = new Size(Math.Max(300, label.Right + DialogPadding), form.ClientSize.Height);
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.StartPosition = FormStartPosition.CenterScreen;
            form.MinimizeBox = false;
            form.MaximizeBox = false;
            // Enter maps to OK and Esc to Cancel, and each closes the dialog with that result.
            form.AcceptButton = buttonOk;
            form.CancelButton = buttonCancel;

            DialogResult dialogResult = form.ShowDialog(RhinoApp.MainWindow());
            value = textBox.Text;
            return dialogResult;
        }

        private void OnPluginLicenseChecked(object sender, EventArgs e)
        {
            if (initializing)
                return;
            // CheckedChanged also fires when a radio is unchecked, so the method acts only when
            // otherLicenseRadio became checked.
            if (!otherLicenseRadio.Checked)
                return;

            bool stored = RegistryStore.SetUserRegistryValue(StringResources.ReadString(11081), StringResources.ReadString(11088));
            // Writes a user registry value, then asks the plug-in found by the resource GUID for a
            // release license, using LicenseValidator.ValidateLicense to validate the key. The
            // dialog then closes.
            PlugIn.Find(new Guid(StringResources.ReadString(11461))).GetLicense(LicenseBuildType.Release, new ValidateProductKeyDelegate(LicenseValidator.ValidateLicense));
            Close();
        }

        private void OnCancelClicked(object sender, EventArgs e)
        {
            Close();
        }

        private void OnDismissClicked(object sender, EventArgs e)
        {
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            // components is disposed only on an explicit Dispose, not during finalization.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
    }
}
