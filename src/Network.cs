/*
 * Wraps a native INetwork pointer. The short Open and OpenEncrypted overloads pass an empty string
 * as the second argument of the full versions, and OpenEncrypted keeps the password last.
 */
using System;
using System.Runtime;
using System.Runtime.InteropServices;

namespace MireVo
{
    public partial class Network
    {
        internal unsafe INetwork *m_pIntObj;
        internal unsafe Network(INetwork *pIntObj)
        {
            m_pIntObj = pIntObj;
        }
        public Network()
        {
            CreateIntObj();
        }

        private void Init()
        {
        }
        
        public bool Open(System.String shapeFile)
        {
            return Open(shapeFile, "");
        }
        public bool OpenEncrypted(System.String shapeFile, System.String password)
        {
            return OpenEncrypted(shapeFile, "", password);
        }

    }
}
