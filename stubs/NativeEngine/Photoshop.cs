// Stands in for the native Photoshop hand-off (Alsarel.UI.NGSendToPhotoshop): where Photoshop is
// installed (CanSendToPhotoshop), a picture whose file is no ordinary image is first copied in its
// album, and the image is opened in Photoshop; where it is not, nothing is prepared or sent.
using System;
using System.Diagnostics;
using System.IO;
using Alsarel.UI.Models;
using Microsoft.Win32;

namespace Alsarel.UI
{
	public partial class NGSendToPhotoshop
	{
		/// <summary>
		/// Photoshop opens ordinary images only: other files need an image made first.
		/// </summary>
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public static bool NeedsPreprocessForPhotoshop(IPicture picture)
		{
			return CanSendToPhotoshop() && !ImageIO.IsImageFile(picture.Path);
		}

		/// <summary>
		/// The copy of the picture that is sent, kept in the album when one is given.
		/// </summary>
		public static IPicture PreprocessForPhotoshop(IPicture picture, IAlbum album)
		{
			if (!CanSendToPhotoshop())
			{
				return picture;
			}
			return album == null ? picture.Duplicate() : album.DuplicatePicture(picture);
		}

		/// <summary>
		/// Opens the picture's image in Photoshop: its file when that is an ordinary image, else its
		/// preview saved as a PNG file in the temporary folder.
		/// </summary>
		public static void SendToPhotoshop(IPicture picture)
		{
			string photoshop = FindPhotoshop();
			if (photoshop == null)
			{
				return;
			}
			string path = picture.Path;
			if (!ImageIO.IsImageFile(path))
			{
				using (System.Drawing.Bitmap preview = ImageIO.ReadPreview(path))
				{
					if (preview == null)
					{
						return;
					}
					path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), (picture.Id ?? Guid.NewGuid().ToString()) + ".png");
					preview.Save(path, System.Drawing.Imaging.ImageFormat.Png);
				}
			}
			Process.Start(photoshop, "\"" + path + "\"");
		}

		/// <summary>
		/// Photoshop.exe in the application path of the installed version; null when there is none.
		/// </summary>
		static string FindPhotoshop()
		{
			if (!CanSendToPhotoshop())
			{
				return null;
			}
			using (RegistryKey photoshop = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Adobe\Photoshop"))
			{
				foreach (string version in photoshop.GetSubKeyNames())
				{
					using (RegistryKey key = photoshop.OpenSubKey(version))
					{
						string folder = key == null ? null : key.GetValue("ApplicationPath") as string;
						if (folder != null && File.Exists(System.IO.Path.Combine(folder, "Photoshop.exe")))
						{
							return System.IO.Path.Combine(folder, "Photoshop.exe");
						}
					}
				}
			}
			return null;
		}
	}
}
