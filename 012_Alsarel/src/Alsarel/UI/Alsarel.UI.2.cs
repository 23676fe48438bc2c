using System;
using System.Collections.Generic;
using Alsarel.UI.Models;

namespace Alsarel.UI
{
	public partial class NGExportMovieParameters
	{
		public unsafe NGExportMovieParameters()
		{
			m = (NGExportMovieParametersPrivate*)Module1.@new((ulong)sizeof(NGExportMovieParametersPrivate));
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
			Module1.delete(m);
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
			m = (NGExportLenticularAssetsParametersPrivate*)Module1.@new((ulong)sizeof(NGExportLenticularAssetsParametersPrivate));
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
			Module1.delete(m);
			m = null;
		}
	}

	public partial class NGMovieExporter
	{
		public static void ExportMovies(IList<IPicture> pictures, string outputPath, string filePrefix, NGExportMovieParameters parameters, IList<string> exportNames)
		{
			throw new NotImplementedException();
		}
	}

	public partial class NGLenticularAssetsExporter
	{
		public static void ExportLenticular(IList<IPicture> pictures, NGExportLenticularAssetsParameters parameters)
		{
			throw new NotImplementedException();
		}
	}
}
