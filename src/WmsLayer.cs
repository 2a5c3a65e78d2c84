using System.Windows.Forms;

namespace MireVo
{
    /// <summary>
    /// Represents class to manage one WMS layer.
    /// </summary>
    public partial class WmsLayer
    {
        internal unsafe IWmsLayer* m_pIntObj;

        /// <summary>Constructor of Wms Connection</summary>
        /// <param name="serviceUrl">WMS Layer Url</param>
        public WmsLayer(string serviceUrl)
        {
            this.CreateIntObj();
            // ServiceUrl is assigned after the native object has been created.
            this.ServiceUrl = serviceUrl;
        }

        internal unsafe WmsLayer(IWmsLayer* pIntObj)
        {
            this.m_pIntObj = pIntObj;
        }

        /// <summary>constructor</summary>
        public WmsLayer()
        {
            this.CreateIntObj();
        }

        void Init()
        {
        }

        /// <summary>Add Layer To MireVo.WmsLayer</summary>
        /// <param name="name">name</param>
        public void AddLayer(string name)
        {
            // Adds the layer with an empty string as the second argument.
            this.AddLayer(name, string.Empty);
        }

        /// <summary>
        /// The native object is released only when disposing is false.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
            {
                // release unmanaged resource.
                this.FreeIntObj();
            }
        }
    } 
}
