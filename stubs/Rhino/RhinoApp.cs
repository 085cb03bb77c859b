// Stand-in for the CAD host's API: the application, its settings, commands and plug-in licensing.
// There is no host window: scripts are recorded in the command history instead of being run.
using System;
using System.Globalization;
using System.Text;
using System.Windows.Forms;

namespace Rhino
{
    public static class RhinoApp
    {
        private static readonly StringBuilder history = new StringBuilder();

        /// <summary>Every script passed to RunScript and every line written, one per line.</summary>
        public static string CommandHistoryWindowText
        {
            get { lock (history) return history.ToString(); }
        }

        public static void ClearCommandHistoryWindow()
        {
            lock (history) history.Clear();
        }

        /// <summary>There is no host window here: dialogs get no owner.</summary>
        public static IWin32Window MainWindow()
        {
            return null;
        }

        public static bool RunScript(string script, bool echo)
        {
            lock (history) history.AppendLine(script);
            return true;
        }

        public static void WriteLine(string message)
        {
            lock (history) history.AppendLine(message);
            Console.WriteLine(message);
        }
    }
}

namespace Rhino.ApplicationSettings
{
    public static class AppearanceSettings
    {
        private static int? languageIdentifier;

        /// <summary>The interface language as a Windows LCID: the current UI culture unless set.</summary>
        public static int LanguageIdentifier
        {
            get { return languageIdentifier ?? CultureInfo.CurrentUICulture.LCID; }
            set { languageIdentifier = value; }
        }
    }
}

namespace Rhino.Commands
{
    public enum Result
    {
        Success = 0,
        Cancel = 1,
        Nothing = 2,
        Failure = 3,
    }

    [Flags]
    public enum Style
    {
        None = 0,
        Hidden = 1,
        ScriptRunner = 2,
        Transparent = 4,
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CommandStyleAttribute : Attribute
    {
        public CommandStyleAttribute(Style styles)
        {
            Styles = styles;
        }

        public Style Styles { get; }
    }
}

namespace Rhino.PlugIns
{
    public enum LicenseBuildType
    {
        Unspecified = 0,
        Release = 100,
        Evaluation = 200,
        Beta = 300,
    }

    public enum ValidateResult
    {
        Success = 0,
        ErrorShowMessage = 1,
        ErrorHideMessage = 2,
    }

    public class LicenseData
    {
        public string ProductLicense { get; set; }
        public string SerialNumber { get; set; }
        public string LicenseTitle { get; set; }
        public LicenseBuildType BuildType { get; set; }
        public int LicenseCount { get; set; }
        public DateTime? DateToExpire { get; set; }
        public System.Drawing.Icon ProductIcon { get; set; }
    }

    public delegate ValidateResult ValidateProductKeyDelegate(string productKey, out LicenseData licenseData);

    /// <summary>No other plug-in is loaded here, so Find finds none.</summary>
    public class PlugIn
    {
        public static PlugIn Find(Guid pluginId)
        {
            return null;
        }

        public bool GetLicense(LicenseBuildType productBuildType, ValidateProductKeyDelegate validateProductKeyDelegate)
        {
            return false;
        }
    }
}

// Namespaces that the code names only in a using directive.
namespace Rhino.Collections
{
    internal static class NamespacePlaceholder { }
}

namespace Rhino.Input
{
    internal static class NamespacePlaceholder { }
}

namespace Rhino.Input.Custom
{
    internal static class NamespacePlaceholder { }
}

namespace Rhino.Display.Renderer
{
    internal static class NamespacePlaceholder { }
}
