namespace  MireVo.Windows
{
	using System.Drawing;
	using System.ComponentModel;

	/// <summary>
	/// Specifies the appearance of the shape drawn by a map tool.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))] 
	public class MapToolShape
	{
		/// <summary>
		/// Specifies the line color for the polygon.
		/// </summary>
		private Color lineColor = Color.Red;
		/// <summary>
		/// Specifies the fill color for the fill for the polygon.
		/// </summary>
		private Color fillColor = Color.Transparent;
		/// <summary>
		/// Specifies the linewidth for the polygon.
		/// </summary>
		private int lineWidth = 2;
		/// <summary>
		/// Specifies the opacity of the fill for the polygon.
		/// </summary>
		private double opacity = 0.3;

		/// <summary>
		/// Ctor
		/// </summary>
		internal MapToolShape()
		{

		}
		
		/// <summary>
		/// Gets or sets the line color used to draw the polygon.
		/// </summary>
		[Description("Gets or sets the line color.")]
		public Color LineColor
		{
			get
			{ 
				return this.lineColor;
			}
			set
			{ 
				this.lineColor = value; 
			}
		}

		/// <summary>
		/// Gets or sets the size of the polygon line, in pixels.
		/// </summary>
		[Description("Gets or sets the line size in pixels.")]
		[DefaultValue(2)]
		public int LineWidth
		{
			get
			{ 
				return this.lineWidth;
			}
			set
			{
				// Zero or negative widths are ignored, and the previous width is kept.
				if(value > 0)
				{
					this.lineWidth = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets color of the polygon fill.
		/// </summary>
		[Description("Gets or sets the fill color.")]
		public Color FillColor
		{
			get
			{ 
				return this.fillColor;
			}
			set
			{ 
				this.fillColor = value;
			}
		}

		/// <summary>
		/// Gets or sets opacity of the fill for the polygon.
		/// </summary>
		[Description("Opacity of the tool shape. Opacity of 1 = opaque while Opacity of 0 = transparent.")]
		[DefaultValue(0.3)]
		public double Opacity
		{
			get
			{ 
				return this.opacity;
			}
			set
			{ 
				// The value is not clamped. The description gives 0 as transparent and 1 as
				// opaque.
				this.opacity = value;
			}
		}
	}
}
