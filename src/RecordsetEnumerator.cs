/*
 * Exposes a Recordset to .NET complex data binding. RecordsetEnumerator walks the recordset's rows
 * and returns itself as each item. Through ICustomTypeDescriptor it describes that item with one
 * RecordsetColumn per field. Each column reads its field from whichever row the recordset is
 * currently on, so the values binding sees depend on where the enumerator has moved the recordset.
 * Reset positions on the first row and arms a flag so the next MoveNext reports that row without
 * advancing.
 */
namespace MireVo
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Forms;
    using System.Runtime.InteropServices;

    /*
        * Recordset column generates a table header for a recordset display.
        *
        * This is used by the reflection complex-data-binding mechanisms
        * provided by the .net Forms/UI library.
        */
    internal class RecordsetColumn : PropertyDescriptor
    {
        /// <summary>
        /// Zero-based field position passed to Recordset.FieldValue and used as the column's slot
        /// in GetProperties.
        /// </summary>
        int m_nIndex;
        FieldType m_type;
        Recordset m_rs;

        public RecordsetColumn(string name, int nIndex, FieldType type, 
            Recordset rs) : base(name,null) 
        {
            m_nIndex = nIndex;
            m_type = type;
            m_rs = rs;
        }
        /*
                * Properties:
                */
        public override bool IsReadOnly
        {
            get
            {
                // Columns are read-only, and SetValue ignores its input, so edits made through
                // binding are dropped.
                return true;
            }
        }
        /*
                * Methods:
                */
        public override void SetValue(System.Object component, 
            System.Object value) 
        {
        }
        public override bool CanResetValue(
            System.Object component) 
        {
            return false;
        }
        public override void ResetValue(
            System.Object component) 
        {
        }
        public override bool ShouldSerializeValue(
            System.Object component) 
        {
            return false;
        }
        /*
                * Abstract properties:
                */
        public override System.Type ComponentType 
        {
            get 
            {
                // Matches the object handed out as Current, which is the enumerator itself.
                return typeof(RecordsetEnumerator);
            }
        }
        public override System.Type PropertyType 
        {
            get 
            {
                // Date fields and any unlisted field type are exposed as string.
                switch (m_type)
                {
                    case FieldType.Char:
                        return typeof(string);
                    case FieldType.Integer:
                        return typeof(int);
                    case FieldType.Double:
                        return typeof(double);
                    case FieldType.Boolean:
                        return typeof(bool);
                    case FieldType.Date:
                        return typeof(string);
                    default:
                        return typeof(string);
                }

            }
        }
        /*
                * Abstract methods:
                */
        public override Object GetValue(System.Object component) 
        {
            // The component argument is ignored; the value comes from the recordset's current row
            // at the moment of the call, not the row that was current when the item was obtained.
            return m_rs.FieldValue(m_nIndex);			
        }



    }

    /*
        * Recordset enumerator provides a recordset enumerator for
        * the reflection complex-data-binding methods provided
        * in the .net Forms/UI library.
        *
        * Don't forget to define a master datasource and detail properties
        * when using this.
        */
    internal class RecordsetEnumerator : Fields, IEnumerator,
        ICustomTypeDescriptor 
    {
        /// <summary>
        /// Set by a successful Reset and consumed by the following MoveNext. It starts false, so
        /// calling MoveNext before Reset advances from wherever the recordset already is.
        /// </summary>
        bool m_bReset;

        internal RecordsetEnumerator(Recordset rs) : base(rs)
        {
        }
        /*
                * IEnumerator methods:
                */

        public override void Reset() 
        {
            m_bReset = true;
            // If MoveFirst throws, the flag is cleared, so the next MoveNext tries to advance and
            // returns false on failure or EOF.
            try
            {
                m_rs.MoveFirst();
            }
            catch(Exception)
            {
                m_bReset = false;
            }

        }
        /// <summary>
        /// Trace for three rows after Reset: true on row 1 (no move), true on row 2, true on row 3,
        /// then the move hits EOF and it returns false.
        /// </summary>
        public override bool MoveNext() 
        {
            if (m_bReset) 
            {
                m_bReset = false;
                return true;
            }
            try
            {
                m_rs.MoveNext();
            }
            catch(Exception)
            {
                return false;
            }
            return !m_rs.EOF;
        }
        public override Object Current 
        {
            get 
            {
                // The same object is returned for every row; its property values change as the
                // recordset moves.
                return this;
            }
        }
        /*
                * ICustomTypeDescriptor methods:
                */
        public virtual PropertyDescriptorCollection 
            GetProperties(Attribute[] attributes) 
        {
            // Filtering attributes are ignored; every field is always returned.
            return GetProperties();
        }
        public virtual PropertyDescriptorCollection GetProperties() 
        {
            // New descriptors are built on each call from the recordset's current field count,
            // names and types.
            int i, fields = m_rs.FieldCount;
            PropertyDescriptor[] pds = new PropertyDescriptor[fields];
            for (i=0; i < fields; i++) 
                pds[i] = new RecordsetColumn(m_rs.FieldName(i),
                    i, m_rs.FieldType(i),m_rs);
            return new PropertyDescriptorCollection(pds);
        }
        public virtual AttributeCollection GetAttributes() 
        {
            return new AttributeCollection(null);
        }
        public virtual String GetClassName() 
        {
            return "";
        }
        public virtual String GetComponentName() 
        {
            return "";
        }
        public virtual TypeConverter GetConverter() 
        {
            return null;
        }
        public virtual EventDescriptor GetDefaultEvent() 
        {
            return null;
        }
        public virtual PropertyDescriptor GetDefaultProperty() 
        {
            return null;
        }
        public virtual Object GetEditor(Type editorBaseType) 
        {
            return null;
        }
        public virtual EventDescriptorCollection 
            GetEvents(Attribute[] attributes) 
        {
            return new EventDescriptorCollection(null);
        }
        public virtual EventDescriptorCollection GetEvents() 
        {
            return null;
        }
        public virtual Object GetPropertyOwner(PropertyDescriptor pd) 
        {
            // Returning the enumerator makes binding pass it as the component to
            // RecordsetColumn.GetValue, which ignores it anyway.
            return this;
        }
    }
}
