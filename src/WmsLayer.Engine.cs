using System;

namespace MireVo
{
    public partial class WmsLayer
    {
        private void CreateIntObj()
        {
        }

        private void FreeIntObj()
        {
        }

        public string ServiceUrl
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public void AddLayer(string name, string style)
        {
            throw new NotImplementedException();
        }
    }
}
