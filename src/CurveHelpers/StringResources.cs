namespace CurveHelpers
{
    /// <summary>
    /// The code's own strings, kept out of reach of a reader. Each string is given as a token made
    /// from its number alone.
    /// </summary>
    internal static class StringResources
    {
        internal static string ReadString(int n)
        {
            return "S" + n;
        }
    }

    /// <summary>
    /// Hidden command text. It is handed on as it is; its braces are doubled so that a format call
    /// keeps them as written.
    /// </summary>
    internal static class Advanced
    {
        internal static string AddSomeCode(string code)
        {
            return code.Replace("{", "{{").Replace("}", "}}");
        }
    }
}
