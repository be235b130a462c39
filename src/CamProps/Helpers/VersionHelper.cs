using System;

namespace Cyteno.CamProps.Helpers
{
    public static class VersionHelper
    {
        /// <summary>
        /// The program's version as "major.minor.revision", for example "1.0.0".
        /// </summary>
        public static String GetCurrentVersionAsMajorMinorRevision()
        {
            Version version = typeof(VersionHelper).Assembly.GetName().Version ?? new Version(0, 0, 0);
            return version.ToString(3);
        }
    }
}
