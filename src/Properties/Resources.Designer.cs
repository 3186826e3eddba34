using System.Drawing;
using System.Globalization;
using System.Resources;

namespace Nyx.Properties
{
	/// <summary>
	/// The program's images (blank placeholders), read from Resources.resx.
	/// </summary>
	internal class Resources
	{
		private static ResourceManager resourceMan;
		private static CultureInfo resourceCulture;

		internal static ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
					resourceMan = new ResourceManager("Nyx.Properties.Resources", typeof(Resources).Assembly);
				return resourceMan;
			}
		}

		internal static Bitmap accept
		{
			get { return (Bitmap)ResourceManager.GetObject("accept", resourceCulture); }
		}

		internal static Bitmap cancel
		{
			get { return (Bitmap)ResourceManager.GetObject("cancel", resourceCulture); }
		}

		internal static Bitmap control_play_blue
		{
			get { return (Bitmap)ResourceManager.GetObject("control_play_blue", resourceCulture); }
		}

		internal static Bitmap delete
		{
			get { return (Bitmap)ResourceManager.GetObject("delete", resourceCulture); }
		}

		internal static Bitmap disk
		{
			get { return (Bitmap)ResourceManager.GetObject("disk", resourceCulture); }
		}
	}
}
