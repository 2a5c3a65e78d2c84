/*
 * Static-only class that sets a license key through a temporary Map and discards any exception the
 * call raises.
 */
using System;
using System.Runtime;
namespace MireVo
{
    public class License
    {
        private License()
        {
        }

        public static void SetLicenseKey(String key)
        {
            try
            {
                new Map().SetLicenseKey(key);
            }
            catch (Exception ex)
            {
            }
        }


    }
}
