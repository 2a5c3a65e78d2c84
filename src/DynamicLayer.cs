/*
 * Wraps a native IDynamicLayer pointer and adds short Add overloads plus persistence of the
 * layer's contents. The file, stream and string forms all lead to the same Read and Write calls.
 * Files are opened as a FileStream. Strings are Base64 text, decoded into or encoded from a
 * MemoryStream. The layer also enumerates itself, with GetEnumerator and Reset sharing the
 * m_nIndex cursor.
 */
using System;
using System.Runtime;
using System.IO;
using System.Collections;

namespace MireVo
{
    public partial class DynamicLayer : System.Collections.IEnumerable,  System.Collections.IEnumerator
    {
        private int m_nIndex;
        internal unsafe IDynamicLayer *m_pIntObj;
        internal unsafe DynamicLayer(IDynamicLayer *pIntObj)
        {
            m_pIntObj = pIntObj;
        }
        public DynamicLayer()
        {
            CreateIntObj();
        }
        private void Init()
        {
        }
        
        public MapShape Add(object shape, string label)
        {
            // An omitted label or last text argument becomes an empty string before the full Add
            // is called.
            return Add(shape, label, "");
        }

        public MapShape Add(object shape)
        {
            return Add(shape, "", "");
        }
        
        public void Load(String filename)
        {
            FileStream fileStream;
            // The stream is closed in the finally block, so the file handle is released even when
            // Read throws.
            fileStream = File.OpenRead(filename);
            try
            {
                LoadFromStream(fileStream);
            }
            finally
            {
                fileStream.Close();
            }
        }

        /// <summary>
        /// File.Create truncates any existing file. If writing fails, the file is deleted so that
        /// no partial file is left behind.
        /// </summary>
        public void Save(String filename)
        {
            bool bSaveSuccess;
            FileStream fileStream;
            fileStream = File.Create(filename);
            bSaveSuccess = false;
            try
            {
                SaveToStream(fileStream);
                // The flag is set only after SaveToStream returns, so any exception during the
                // write leaves it false and triggers the delete.
                bSaveSuccess = true;
            }
            finally
            {
                fileStream.Close();
                // A failure during the delete is swallowed, so the exception from the save is the
                // one that propagates.
                try
                {
                    if (!bSaveSuccess)
                        File.Delete(filename);
                }
                catch (Exception ex)
                {
                }
            }
        }
        public void LoadFromStream(Stream stream)
        {
            Read(new BinaryReader(stream), 0);
        }
        public void SaveToStream(Stream stream)
        {
            Write(new BinaryWriter(stream));
        }
        
        public void LoadFromString(String @string)
        {
            // The string must be valid Base64, or Convert.FromBase64String throws FormatException
            // before Read is reached.
            Read(new BinaryReader(new MemoryStream(System.Convert.FromBase64String(@string))), 0);
        }
        
        public String SaveToString()
        {
            MemoryStream memoryStream = new MemoryStream();
            Write(new BinaryWriter(memoryStream));

            // MemoryStream.ToArray still works after Close, so the bytes can be taken once the
            // stream is closed.
            memoryStream.Close();
            return Convert.ToBase64String(memoryStream.ToArray());
        }

        /// <summary>Enumerator</summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [System.ComponentModel.Browsable(false)]
        public virtual System.Collections.IEnumerator GetEnumerator()
        {
             // Rewinds the shared cursor and returns the layer itself as the enumerator.
             m_nIndex = -1;
            return this;
        }

        /// <summary>Enumerator</summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [System.ComponentModel.Browsable(false)]
        public virtual void Reset()
        {
            m_nIndex = -1;
        }
    }
}
