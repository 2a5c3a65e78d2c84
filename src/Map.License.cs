using System;

namespace MireVo
{
    internal partial class Map
    {
        public void SetLicenseKey(string key)
        {
            throw new NotImplementedException();
        }
    }
}
