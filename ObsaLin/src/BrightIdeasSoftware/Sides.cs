using System.Windows.Forms;
using System.Drawing.Design;

namespace BrightIdeasSoftware
{
	/// <summary>	
	/// Describes constants that define the sides of rectangles
	/// </summary>
	public enum	Sides
	{		
		Left	= 0,
		Top		= 1,
		Right	= 2,
		Bottom	= 3,
		/// <summary>
		/// All is the value after the four individual sides.
		/// </summary>
		All		= 4,
	}
    
}
