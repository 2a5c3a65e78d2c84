/*
 * Output image formats; inside this namespace ImageFormat means this enum, not the imported class.
 */
using System.Drawing.Imaging;

namespace MireVo
{
	public enum ImageFormat
	{
		Gif = 3,
		Png = 2,
		Jpeg = 1,
		Bmp = 0		
	}	
}
