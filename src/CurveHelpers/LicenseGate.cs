/*
 * Holds the one LicenseManager shared by the plug-in and turns its checks into simple answers. The
 * manager is created lazily, by Checker or by ValidateLicense, and then reused. IsLicensed
 * revalidates on every read and may open the setup dialog when ShowDialog is set. GetLicenseStatus
 * maps the manager's flags to an Alignment value, testing them in a fixed order so the first match
 * wins.
 */
namespace CurveHelpers
{
    internal static class LicenseGate
    {
        private static bool isLicensed;

        private static bool showDialog;

        private static LicenseManager manager;

        /// <summary>
        /// 未授权时是否显示设置对话框
        /// </summary>
        internal static bool ShowDialog
        {
            get
            {
                return showDialog;
            }
            set
            {
                showDialog = value;
            }
        }

        /// <summary>
        /// This reports whether the manager has been configured, not whether the license is valid.
        /// </summary>
        internal static bool CheckLicense()
        {
            return Checker.IsConfigured;
        }

        internal static LicenseManager Checker
        {
            get
            {
                if (manager == null)
                {
                    manager = new LicenseManager();
                }
                return manager;
            }
        }

        internal static bool IsLicensed
        {
            get
            {
                // The license is revalidated on every access; the field only keeps the latest
                // result.
                isLicensed = ValidateLicense();
                if (!isLicensed)
                {
                    if (ShowDialog)
                    {
                        // manager is non-null here because ValidateLicense creates it if it is
                        // missing.
                        manager.ShowSetupDialog();
                    }
                }
                return isLicensed;
            }
        }

        private static bool ValidateLicense()
        {
            if (manager == null)
            {
                manager = new LicenseManager();
            }
            return manager.HasValidLicense();
        }

        internal static Alignment GetLicenseStatus()
        {
            // Going through Checker first guarantees manager exists for the direct calls below. A
            // manager with several flags set reports only the first match, for example Start over
            // Center.
            if (Checker.HasFeature1())
            {
                return Alignment.Start;
            }
            if (manager.HasFeature2())
            {
                return Alignment.Center;
            }
            if (manager.IsEvaluationMode())
            {
                return Alignment.Justify;
            }
            if (manager.HasFeature4())
            {
                return Alignment.End;
            }
            if (manager.HasFeature8())
            {
                return Alignment.Fill;
            }
            // Spread is returned when none of the checks matched.
            return Alignment.Spread;
        }
    }
}
