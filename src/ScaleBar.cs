/*
 * Settings object for a map scale bar: symbol, font, visibility, unit system, position, maximum
 * width and four unit labels. The constructor sets the defaults, and the setters ignore negative
 * widths and null labels. Read and Write handle every setting in one fixed order.
 * ExpandableObjectConverter lets a property grid show the bar as an expandable group.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Drawing.Design;
using System.Drawing;

namespace MireVo {

    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ScaleBar {

        private Symbol m_symbol;
        private Font m_font;
        private bool m_isVisible;
        private UnitSystem m_units;
        private ScaleBarPosition m_position;
        private int m_maxWidth;

        private String milesString;
        private String kilometersString;
        private String feetString;
        private String metersString;

        /// <summary>
        /// Defaults: hidden, imperial units, bottom-right position, width 0, a white fill at symbol
        /// size 1, a font of size 12, and the labels mi, km, ft and m.
        /// </summary>
        public ScaleBar() {
            m_symbol = new Symbol();
            m_symbol.Size = 1;
            m_symbol.FillColor = System.Drawing.Color.White;
            m_font = new Font();
            m_font.Size = 12;
            m_isVisible = false;
            m_units = UnitSystem.Imperial;
            m_position = ScaleBarPosition.BottomRight;
            m_maxWidth = 0;
            milesString = "mi";
            kilometersString = "km";
            feetString = "ft";
            metersString = "m";        
        }

        [Description("The Font object that is used to render the scale bar.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Font Font {
            get {
                return m_font;
            }
        }

        [Description("The Symbol object that is used to render the scale bar.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Symbol Symbol {
            get {
                return m_symbol;
            }
        }

        public bool Visible {
            get {
                return m_isVisible;
            }
            set {
                m_isVisible = value;
            }
        }

        public UnitSystem BarUnit {
            get {
                return m_units;
            }
            set {
                m_units = value;
            }
        }

        public ScaleBarPosition Position {
            get {
                return m_position;
            }
            set {
                m_position = value;
            }
        }

        public int MaxWidth {
            get {
                return m_maxWidth;
            }
            set {
                // A negative width is ignored and the previous value is kept.
                if (value >= 0)
                    m_maxWidth = value;
            }
        }

        public String MilesString {
            get {
                return milesString;
            }
            set {
                // A null label is ignored, so the four label fields are never null. This matters
                // because BinaryWriter.Write throws on a null string.
                if (value!=null)
                    milesString = value;
            }
        }

        public String KilometersString {
            get {
                return kilometersString;
            }
            set {
                if (value != null)
                    kilometersString = value;
            }
        }

        public String FeetString {
            get {
                return feetString;
            }
            set {
                if (value != null)
                    feetString = value;
            }
        }

        public String MetersString {
            get {
                return metersString;
            }
            set {
                if (value != null)
                    metersString = value;
            }
        }

        /// <summary>
        /// Must match Write exactly, field by field: symbol, font, visibility, units and position
        /// as single bytes, width as Int32, then the miles, kilometers, feet and meters labels. The
        /// ver argument is only passed on to the symbol and the font.
        /// </summary>
        internal void Read(BinaryReader br, int ver) {
            m_symbol.Read(br, ver);
            m_font.Read(br, ver);
            m_isVisible = br.ReadBoolean();
            m_units = (UnitSystem)br.ReadByte();
            m_position = (ScaleBarPosition)br.ReadByte();
            m_maxWidth = br.ReadInt32();

            milesString = br.ReadString();
            kilometersString = br.ReadString();
            feetString = br.ReadString();
            metersString = br.ReadString();            
        }
        internal void Write(BinaryWriter bw) {
            m_symbol.Write(bw);
            m_font.Write(bw);
            bw.Write(m_isVisible);
            // Each enum is stored as one byte, so only values from 0 to 255 survive a Write
            // followed by a Read.
            bw.Write((byte)m_units);
            bw.Write((byte)m_position);
            bw.Write(m_maxWidth);

            bw.Write(milesString);
            bw.Write(kilometersString);
            bw.Write(feetString);
            bw.Write(metersString);
        }
    }
}
