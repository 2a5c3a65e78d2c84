using System;
using System.Drawing;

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

        /// <summary>The server's GetMap image of the extent at that pixel size.</summary>
        internal System.Drawing.Image GetMap(Rectangle extent, int width, int height)
        {
            throw new NotImplementedException();
        }
    }
}
