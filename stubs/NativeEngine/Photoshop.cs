// Stands in for the native Photoshop hand-off (Alsarel.UI.NGSendToPhotoshop): preparing a picture
// for Photoshop and opening it there.
using System;
using Alsarel.UI.Models;

namespace Alsarel.UI
{
	public partial class NGSendToPhotoshop
	{
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public static bool NeedsPreprocessForPhotoshop(IPicture picture)
		{
			throw new NotImplementedException();
		}

		public static IPicture PreprocessForPhotoshop(IPicture picture, IAlbum album)
		{
			throw new NotImplementedException();
		}

		public static void SendToPhotoshop(IPicture picture)
		{
			throw new NotImplementedException();
		}
	}
}
