using System;

namespace MireVo
{
    internal partial class Map
    {
        /// <summary>No key can be verified here, so every key is refused.</summary>
        public void SetLicenseKey(string key)
        {
            throw new ArgumentException("The license key cannot be verified and is refused.", "key");
        }
    }
}
