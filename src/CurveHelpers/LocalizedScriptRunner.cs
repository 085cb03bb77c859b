/*
 * Builds one Rhino command line that starts a RhinoScript through _-RunRhinoScript and passes it
 * to RhinoApp.RunScript. The script text is chosen by the language identifier in Rhino's
 * appearance settings. A non-empty input is placed inside the script text as an argument, while a
 * null or empty input selects a separate set of texts that take no argument. The method returns
 * true once RunScript returns, and any exception from RunScript reaches the caller.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.IO.Compression;
using System.Drawing.Imaging;
using Rhino;
using Rhino.Geometry;
using Rhino.Commands;
using Rhino.DocObjects;

using Rhino.Collections;
using Rhino.Display;

using System.Windows.Forms;

namespace CurveHelpers
{
    /// <summary>
    /// Rhino/3dm interface via this method (look inside for more info)
    /// </summary>
    static class LocalizedScriptRunner
    {

        /// <summary>
        /// Runs RhinoScript
        /// </summary>
        /// <param name="input">Commands space separted</param>
        /// <returns>Always true</returns>
        internal static bool RunLocalizedScript(String input = null)
        {
            // Every case of both switches, including default, assigns cmd, so it needs no initial
            // value.
            string cmd;
            // detect language from the Rhino interface settings, more info here: http://www.microsoft.com/resources/msdn/goglobal/default.mspx
            int ClientLcid = Rhino.ApplicationSettings.AppearanceSettings.LanguageIdentifier;

            // not null command
            if (!string.IsNullOrEmpty(input))
            {
                // The input is joined in as is, between quotes, so it should hold no double quotes
                // of its own or the quoting of the command breaks.
                switch (ClientLcid)
                {
                    // For input abc this gives _-RunRhinoScript "=GetFromScript("abc")", the same
                    // text as the default case.
                    case (1034): // spanish built
                        cmd = @"_-RunRhinoScript ""=GetFromScript(""" + input + @""")""";
                        break;
                    case (3082): // spanish built
                        cmd = @"_-RunRhinoScript ""=GetFromScript(""" + input + @""")""";
                        break;
                    // These cases put a localized text before the parenthesis and end with )""
                    // rather than )". For 1031 and input abc the result is _-RunRhinoScript "aus
                    // Skript holen"("abc)"".
                    case (1041): // japanese built
                        cmd = @"_-RunRhinoScript ""スクリプト結果を取得""(""" + input + ")\"\"";
                        break;
                    case (1031): // german built
                        cmd = @"_-RunRhinoScript ""aus Skript holen""(""" + input + ")\"\"";
                        break;
                    case (1040): // italian built
                        cmd = @"_-RunRhinoScript ""Dallo script risultati""(""" + input + ")\"\"";
                        break;
                    case (1036): // french built
                        cmd = @"_-RunRhinoScript ""Impression résultats script""(""" + input + ")\"\"";
                        break;
                    case (1042): // korean built
                        cmd = @"_-RunRhinoScript ""스크립트 결과로부터""(""" + input + ")\"\"";
                        break;
                    case (1029): // czech built
                        cmd = @"_-RunRhinoScript ""Tisk výsledky skriptu""(""" + input + ")\"\"";
                        break;
                    // The Chinese cases use localized text but close the same way as the default
                    // case.
                    case (2052): // chinese simplified built
                        cmd = @"_-RunRhinoScript ""从脚本结果""(""" + input + @""")""";
                        break;
                    case (1028): // chinese traditional built
                        cmd = @"_-RunRhinoScript ""從指令碼結果""(""" + input + @""")""";
                        break;
                    default:
                        cmd = @"_-RunRhinoScript ""=GetFromScript(""" + input + @""")""";
                        break;
                }
            }
            else
            {
                // With no input, each language gets a script text that takes no argument.
                switch (ClientLcid)
                {
                    case (1034): // spanish built
                        cmd = @"_-RunRhinoScript ""=GetCutFromScript()""";
                        break;
                    case (3082): // spanish built
                        cmd = @"_-RunRhinoScript ""=GetCutFromScript()""";
                        break;
                    case (1041): // japanese built
                        // This case sends three quoted tokens on one command line.
                        cmd = @"_-RunRhinoScript ""スクリプト輪郭線を取得"" ""GetCutFromScript"" ""=GetCutFromScript()""";
                        break;
                    case (1031): // german built
                        // These cases send only a localized name, without the =GetCutFromScript()
                        // call.
                        cmd = @"_-RunRhinoScript ""aus Skript Skizze holen""";
                        break;
                    case (1040): // italian built
                        cmd = @"_-RunRhinoScript ""Dallo script profilo""";
                        break;
                    case (1036): // french built
                        cmd = @"_-RunRhinoScript ""Impression profil script""";
                        break;
                    case (1042): // korean built
                        cmd = @"_-RunRhinoScript ""스크립트 윤곽선으로부터""";
                        break;
                    case (1029): // czech built
                        cmd = @"_-RunRhinoScript ""Získat linii ze skriptu""";
                        break;
                    case (2052): // chinese simplified built
                        cmd = @"_-RunRhinoScript ""从脚本轮廓""";
                        break;
                    // Traditional Chinese uses the default text here, unlike in the branch above.
                    case (1028): // chinese traditional built
                        cmd = @"_-RunRhinoScript ""=GetCutFromScript()""";
                        break;
                    default: // english
                        cmd = @"_-RunRhinoScript ""=GetCutFromScript()""";
                        break;
                }
            }

            // Passing false for echo keeps the script text from being shown on Rhino's command
            // line.
            RhinoApp.RunScript(cmd, false);

            // true if did not throw exception
            return true;
        }
    }
}
