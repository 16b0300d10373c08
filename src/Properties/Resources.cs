using System.Drawing;

namespace mrReplace.Properties
{
	// The menu images, embedded in the assembly as blank 16x16 placeholder PNGs.
	internal static class Resources
	{
		internal static Bitmap GreenPlay
		{
			get {	return Load ("GreenPlay");	}
		}

		internal static Bitmap GreenStopMain
		{
			get {	return Load ("GreenStopMain");	}
		}

		private static Bitmap Load (string strName)
		{
			return new Bitmap (typeof (Resources).Assembly.GetManifestResourceStream ("mrReplace.Properties." + strName + ".png"));
		}
	}
}
