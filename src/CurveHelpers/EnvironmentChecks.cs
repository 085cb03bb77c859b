using System;
using System.Security;
using System.Security.Permissions;
namespace CurveHelpers
{
    /// <summary>
    /// Handling with environment variables
    /// </summary>
    static class EnvironmentChecks
    {
        /// <summary>
        /// Detect if the mode is on
        /// </summary>
        internal static bool HasEnvironmentFlag { get { return System.Environment.GetEnvironmentVariable("TDMDEBUG") != null; } }

        /// <summary>
        /// Checks if the application supports writing to te directory
        /// </summary>
        /// <param name="filedirectory"></param>
        /// <returns></returns>
        internal static bool HasWritePermission(string filedirectory)
        {
            // Starts from an empty set holding only write access to the directory, then asks
            // whether the AppDomain grants all of it; under full trust this is true whatever the
            // file system allows.
            var permissions = new PermissionSet(PermissionState.None);
            IPermission permission = permissions.AddPermission(new FileIOPermission(FileIOPermissionAccess.Write, filedirectory));
            return permissions.IsSubsetOf(AppDomain.CurrentDomain.PermissionSet);
        }
    }
}
