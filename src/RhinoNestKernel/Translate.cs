using System.Resources;

namespace RhinoNestKernel
{
    /// <summary>
    /// Texts shared by the nesting classes, read by key from the library's CommonStrings resources.
    /// </summary>
    public static class Translate
    {
        private static readonly ResourceManager resources = new ResourceManager("RhinoNestKernel.CommonStrings", typeof(Translate).Assembly);

        public static string CommonStrings(string key)
        {
            return resources.GetString(key);
        }
    }
}
