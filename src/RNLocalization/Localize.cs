/*
 * Exposes each user-interface text as a static read-only property. Each getter asks one shared
 * ResourceManager for the string stored under a key spelled exactly like the property name.
 * Nothing is cached here beyond what ResourceManager keeps itself, so every read goes through
 * GetString using the current UI culture.
 */
using System.Resources;

namespace RNLocalization
{
    /// <summary>
    /// The user interface's texts, read from the library's Localize resources.
    /// </summary>
    public static class Localize
    {
        /// <summary>
        /// The base name RNLocalization.Localize, together with the assembly that defines this
        /// class, tells ResourceManager where to look. The manager is created once, when the class
        /// is first used, and every getter below shares it. If no resources exist under that name,
        /// the first lookup throws MissingManifestResourceException instead of returning text.
        /// </summary>
        private static readonly ResourceManager resources = new ResourceManager("RNLocalization.Localize", typeof(Localize).Assembly);

        /// <summary>
        /// GetString returns null when none of the cultures it searches holds the key, so any of
        /// these properties can yield null rather than an empty string. Callers that concatenate or
        /// measure the text receive that null.
        /// </summary>
        public static string sActivate { get { return resources.GetString("sActivate"); } }

        public static string sActivation_fail { get { return resources.GetString("sActivation_fail"); } }

        public static string sCancel { get { return resources.GetString("sCancel"); } }

        public static string sCompany { get { return resources.GetString("sCompany"); } }

        public static string sConnecting_to_IXVANOR_Solutions_Server___ { get { return resources.GetString("sConnecting_to_IXVANOR_Solutions_Server___"); } }

        public static string sCountry { get { return resources.GetString("sCountry"); } }

        public static string sEmail { get { return resources.GetString("sEmail"); } }

        public static string sEvaluation_License { get { return resources.GetString("sEvaluation_License"); } }

        public static string sI_have_my_Product_Key { get { return resources.GetString("sI_have_my_Product_Key"); } }

        /// <summary>
        /// The key must match the resource entry character for character. Renaming the property
        /// alone does not change which text is fetched, because the key is a separate string
        /// literal.
        /// </summary>
        public static string sIs_not_possible_to_activate_the_license_by_web__Please_contact_to_support_ellevel_com { get { return resources.GetString("sIs_not_possible_to_activate_the_license_by_web__Please_contact_to_support_ellevel_com"); } }

        public static string sIs_not_possible_to_connect_to_IXVANOR_Solutions_Server__Do_you_want_to_activate_by_web_ { get { return resources.GetString("sIs_not_possible_to_connect_to_IXVANOR_Solutions_Server__Do_you_want_to_activate_by_web_"); } }

        public static string sLicense_Activated__Enjoy_RhinoNest_ { get { return resources.GetString("sLicense_Activated__Enjoy_RhinoNest_"); } }

        public static string sName { get { return resources.GetString("sName"); } }

        public static string sOk { get { return resources.GetString("sOk"); } }

        public static string sPhone { get { return resources.GetString("sPhone"); } }

        public static string sPlease_click_on_Activate_button___ { get { return resources.GetString("sPlease_click_on_Activate_button___"); } }

        public static string sPlease_fill_in_the_contact_form { get { return resources.GetString("sPlease_fill_in_the_contact_form"); } }

        public static string sPlease_type_your_Product_Key_here___ { get { return resources.GetString("sPlease_type_your_Product_Key_here___"); } }

        public static string sRhinoNest { get { return resources.GetString("sRhinoNest"); } }

        public static string sRhinoNest_Invalid_License { get { return resources.GetString("sRhinoNest_Invalid_License"); } }

        public static string sStep_1___Select_license_type { get { return resources.GetString("sStep_1___Select_license_type"); } }

        public static string sStep_2___User_Information { get { return resources.GetString("sStep_2___User_Information"); } }

        public static string sStep_3_Activation { get { return resources.GetString("sStep_3_Activation"); } }

        public static string sThere_is_no_single_stroke_font_registered_please_install_SSUnishape_ttf { get { return resources.GetString("sThere_is_no_single_stroke_font_registered_please_install_SSUnishape_ttf"); } }

        public static string sYour_license_has_been_activated__Enjoy_RhinoNest_ { get { return resources.GetString("sYour_license_has_been_activated__Enjoy_RhinoNest_"); } }
    }
}
