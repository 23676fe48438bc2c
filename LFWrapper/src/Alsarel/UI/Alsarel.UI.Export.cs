using System;
using System.Collections.Generic;
using System.IO;
using LFWrapper;
using Alsarel.UI.Models;

namespace Alsarel.UI
{
	public partial class NGExportMovieParameters
	{
		public unsafe NGExportMovieParameters()
		{
			m = (NGExportMovieParametersPrivate*)NativeEntryPoints.@new((ulong)sizeof(NGExportMovieParametersPrivate));
		}

		~NGExportMovieParameters()
		{
			Dispose(false);
		}

		public unsafe MovieCompression compression
		{
			get { return (MovieCompression)m->compression; }
			set { m->compression = (int)value; }
		}

		public unsafe FileType fileType
		{
			get { return (FileType)m->fileType; }
			set { m->fileType = (int)value; }
		}

		public unsafe float fps
		{
			get { return m->fps; }
			set { m->fps = value; }
		}

		public unsafe MovieOutputSize outputSize
		{
			get { return (MovieOutputSize)m->outputSize; }
			set { m->outputSize = (int)value; }
		}

		public unsafe MovieRenderQuality renderQuality
		{
			get { return (MovieRenderQuality)m->renderQuality; }
			set { m->renderQuality = (int)value; }
		}

		public unsafe StereoMode stereoMode
		{
			get { return (StereoMode)m->stereoMode; }
			set { m->stereoMode = (int)value; }
		}

		private unsafe void ReleaseNative()
		{
			NativeEntryPoints.delete(m);
			m = null;
		}
	}

	public unsafe partial class NGExportLenticularAssetsParameters
	{
		/// <summary>
		/// The folder is a managed string, so it is kept here rather than in the native block.
		/// </summary>
		private string m_outputDirectory;

		public NGExportLenticularAssetsParameters()
		{
			m = (NGExportLenticularAssetsParametersPrivate*)NativeEntryPoints.@new((ulong)sizeof(NGExportLenticularAssetsParametersPrivate));
		}

		~NGExportLenticularAssetsParameters()
		{
			Dispose(false);
		}

		public bool antiAlias
		{
			get { return m->antiAlias; }
			set { m->antiAlias = value; }
		}

		public int numberOfImages
		{
			get { return m->numberOfImages; }
			set { m->numberOfImages = value; }
		}

		public string outputDirectory
		{
			get { return m_outputDirectory; }
			set { m_outputDirectory = value; }
		}

		private void ReleaseNative()
		{
			NativeEntryPoints.delete(m);
			m = null;
		}
	}

	/// <summary>
	/// Stand-in output: no movie is encoded. Each picture's movie is written as the frames the
	/// renderer stand-in draws of its animation (a folder named after the movie, one image per
	/// frame at the frame rate asked for: PNG, TIFF, or JPEG for the other file types).
	/// </summary>
	public partial class NGMovieExporter
	{
		static readonly int[] s_heights = { 1080, 720, 480, 360, 240, 144, 100, 1440 };

		public static void ExportMovies(IList<IPicture> pictures, string outputPath, string filePrefix, NGExportMovieParameters parameters, IList<string> exportNames)
		{
			float fps = parameters.fps > 0 ? parameters.fps : 30;
			string extension = parameters.fileType == NGExportMovieParameters.FileType.FileTypePng ? ".png"
				: parameters.fileType == NGExportMovieParameters.FileType.FileTypeTiff ? ".tif" : ".jpg";
			int size = s_heights[Math.Min((int)parameters.outputSize, s_heights.Length - 1)] * 16 / 9;
			int index = 0;
			NGLoader.Run(NGOperationDescriptionType.ExportMovieFromLfp, pictures, p => p, picture =>
			{
				string name = exportNames != null && index < exportNames.Count ? exportNames[index] : (filePrefix ?? string.Empty) + picture.Name;
				index++;
				string folder = Path.Combine(outputPath, name);
				Directory.CreateDirectory(folder);
				NGAnimation animation = (NGAnimation)picture.Animation;
				int frames = Math.Max(1, (int)Math.Ceiling(animation.Duration * fps));
				for (int frame = 0; frame < frames; frame++)
				{
					ImageIO.WriteView(picture.Path, animation.ViewAt(frame / fps), Path.Combine(folder, name + "_" + frame.ToString("D4") + extension), size);
				}
			});
		}
	}

	/// <summary>
	/// Stand-in output: the images for a lenticular print, one per viewpoint from the left to the
	/// right end of the picture's perspective range, as PNG files in a folder named after the
	/// picture. The renderer stand-in draws a flat image, so the viewpoints look alike.
	/// </summary>
	public partial class NGLenticularAssetsExporter
	{
		public static void ExportLenticular(IList<IPicture> pictures, NGExportLenticularAssetsParameters parameters)
		{
			int count = Math.Max(1, parameters.numberOfImages);
			NGLoader.Run(NGOperationDescriptionType.ExportLenticularData, pictures, p => p, picture =>
			{
				string folder = Path.Combine(parameters.outputDirectory, picture.Name);
				IViewParameters view = picture.ViewParameters;
				for (int i = 0; i < count; i++)
				{
					view.perspectiveU = count == 1 ? view.perspectiveUDefault : view.perspectiveUMin + (view.perspectiveUMax - view.perspectiveUMin) * i / (count - 1);
					ImageIO.WriteView(picture.Path, view, Path.Combine(folder, string.Format("{0}_{1:D2}.png", picture.Name, i + 1)), 0);
				}
			});
		}
	}
}
