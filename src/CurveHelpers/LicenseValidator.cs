/*
 * Parses a license string given to Rhino's licensing flow, fills the LicenseData that Rhino shows
 * for it, and passes its first three fields to the shared manager through
 * LicenseGate.Checker.Configure.
 */
using Rhino.PlugIns;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CurveHelpers
{
    internal static class LicenseValidator
    {
        /// <summary>
        /// 根据输入验证许可
        /// </summary>
        /// <param name="instr">输入字符串</param>
        /// <param name="data">返回的LicenseData</param>
        internal static ValidateResult ValidateLicense(string instr, out LicenseData data)
        {
            // data is assigned before any return, so callers get an object even on error.
            data = new LicenseData();
            if (string.IsNullOrEmpty(instr))
            {
                return ValidateResult.ErrorShowMessage;
            }
            // The string must split on ';' into exactly four parts, e.g. "a;b;c;d"; the fourth
            // part is never read.
            string[] result = instr.Split(';');

            if (result.Length != 4)
            {
                return ValidateResult.ErrorShowMessage;
            }

            // The whole string is stored as the product license, while the serial shown is only
            // its first 15 characters.
            data.ProductLicense = instr;
            data.SerialNumber = TruncateSerial(instr);
            data.LicenseTitle = ResourceStrings.PluginTitle;
            data.BuildType = LicenseBuildType.Release;
            data.LicenseCount = 1;
            data.DateToExpire = null;
            data.ProductIcon = Icons.RhinoNest_32x32;

            var userinfo = result[0];
            var code1 = result[1];
            var code2 = result[2];

            // The three fields go to the same shared manager that LicenseGate later queries.
            LicenseGate.Checker.Configure(userinfo, code1, code2);

            return ValidateResult.Success;

        }

        /// <summary>
        /// 从许可字符串获取取简化的编码
        /// </summary>
        /// <param name="instr"></param>
        internal static string TruncateSerial(string instr)
        {
            if (string.IsNullOrEmpty(instr))
            {
                return instr;
            }
            List<char> chars = new List<char>(instr);
            // Longer strings are cut to 15 characters and shorter ones are copied whole; a
            // 40-character license gives its first 15.
            int count = Math.Min(15, chars.Count);
            char[] strarr = new char[count];
            for (int i = 0; i < count; i++)
            {
                strarr[i] = chars[i];
            }
            return new string(strarr);

        }
    }
}
