/*
 * Facts of the build: its version, whether it is a test (beta) build and when a test build
 * expires. A build is a test build only when built with the TEST_BUILD constant, and its expiry
 * date is then the BetaExpirationDate given to that build.
 */
using System;
using System.Reflection;

namespace RenreVo
{
    public static class LifeBalanceVersion
    {
        public static string VersionString
        {
            get
            {
                return Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
        }

        public static bool IsTestBuild
        {
            get
            {
#if TEST_BUILD
                return true;
#else
                return false;
#endif
            }
        }

        /// <summary>The date a test build stops starting; without a date given to the build, it has already passed.</summary>
        public static DateTime BetaExpirationDate
        {
            get
            {
                foreach (AssemblyMetadataAttribute metadata in Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyMetadataAttribute), false))
                {
                    if (metadata.Key == "BetaExpirationDate")
                    {
                        return DateTime.Parse(metadata.Value, System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
                return DateTime.MinValue;
            }
        }
    }
}
