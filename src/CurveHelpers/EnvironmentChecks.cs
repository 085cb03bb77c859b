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
            // whether the AppDomain grants all of it. Full trust grants it whatever the file
            // system allows, so a file is then created in the directory and removed on close.
            var permissions = new PermissionSet(PermissionState.None);
            permissions.AddPermission(new FileIOPermission(FileIOPermissionAccess.Write, filedirectory));
            if (!permissions.IsSubsetOf(AppDomain.CurrentDomain.PermissionSet))
                return false;
            try
            {
                using (System.IO.File.Create(System.IO.Path.Combine(filedirectory, System.IO.Path.GetRandomFileName()), 1, System.IO.FileOptions.DeleteOnClose))
                    return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
