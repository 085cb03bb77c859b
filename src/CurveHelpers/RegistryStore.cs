using System.Security.Principal;
namespace CurveHelpers
{
    /// <summary>
    /// Regedit wrapper
    /// </summary>
    static class RegistryStore
    {
        /// <summary>
        /// Value name used for the stored tab length.
        /// </summary>
        public const string DynamicTabsLengthName = "DynamicTabsLength";

        /// <summary>
        /// Registry key holding the application settings
        /// </summary>
        private static string REGISTRY_KEY = @"Software\IXVANOR Solutions\RhinoNest\4.0";

        /// <summary>
        /// Wrapper to save key
        /// </summary>
        /// <param name="keyName"></param>
        /// <param name="keyValue"></param>
        /// <returns></returns>
        internal static bool SetUserRegistryValue(string keyName, string keyValue)
        {
            // just if is null
            if (string.IsNullOrEmpty(keyValue))
                return false;

            // check if exist
            if (!_createCurrentUserRegistryKey())
                return false;

            // The key is opened after the create check; a null here still means failure and
            // returns false.
            Microsoft.Win32.RegistryKey rkTarget = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REGISTRY_KEY, true);
            if (rkTarget != null)
            {
                rkTarget.SetValue(keyName, keyValue);
                rkTarget.Close();
                rkTarget.Dispose();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Wrapper to save key
        /// </summary>
        /// <param name="keyName"></param>
        /// <param name="keyValue"></param>
        /// <returns></returns>
        internal static bool SetMachineRegistryValue(string keyName, string keyValue)
        {
            // just if is null
            if (string.IsNullOrEmpty(keyValue))
                return false;

            // check if exist
            if (!_createLocalMachineRegistryKey())
                return false;

            Microsoft.Win32.RegistryKey rkTarget = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(REGISTRY_KEY, true);
            if (rkTarget != null)
            {
                rkTarget.SetValue(keyName, keyValue);
                rkTarget.Close();
                rkTarget.Dispose();
                return true;
            }

            return false;
        }
        /// <summary>
        /// Wrapper to get key
        /// </summary>
        /// <param name="keyName"></param>
        /// <returns></returns>
        internal static string GetUserRegistryValue(string keyName)
        {
            // A missing key or value yields string.Empty, so callers cannot tell an unset value
            // from an empty one.
            Microsoft.Win32.RegistryKey rkTarget = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REGISTRY_KEY, false);
            string result = string.Empty;
            if (rkTarget != null)
            {
                result = rkTarget.GetValue(keyName, string.Empty).ToString();
            }

            return result;
        }

        /// <summary>
        /// Wrapper to get key
        /// </summary>
        /// <param name="keyName"></param>
        /// <returns></returns>
        internal static string GetMachineRegistryValue(string keyName)
        {
            Microsoft.Win32.RegistryKey rkTarget = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(REGISTRY_KEY, false);
            string result = string.Empty;
            if (rkTarget != null)
            {
                result = rkTarget.GetValue(keyName, string.Empty).ToString();
                rkTarget.Close();
                rkTarget.Dispose();
            }

            return result;
        }

        /// <summary>
        /// Create registry key for currentuser
        /// </summary>
        /// <returns></returns>
        private static bool _createCurrentUserRegistryKey()
        {
            // first try to get the key, if it is not set then create a new one
            if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REGISTRY_KEY, true) == null)
            {
                // try to create
                if (Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REGISTRY_KEY) == null)
                {
                    return false;
                }
            }


            return true;
        }

        /// <summary>
        /// Create registry key for currentmachine
        /// </summary>
        /// <returns></returns>
        private static bool _createLocalMachineRegistryKey()
        {
            // first try to get the key, if it is not set then create a new one
            Microsoft.Win32.RegistryKey rkTarget = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(REGISTRY_KEY, true);
            if (rkTarget == null)
            {
                // try to create
                rkTarget = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(REGISTRY_KEY);
                if (rkTarget == null)
                {
                    return false;
                }
            }
            rkTarget.Close();

            return true;
        }


    }
}
