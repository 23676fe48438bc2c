using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using Alsarel.UI.App.Module.Common.ViewModel.Export;
using Alsarel.UI.Common;
using Alsarel.UI.Common.Extension;
using Alsarel.UI.Images.Provider.Common;
using Alsarel.UI.Models;
using LFWrapper;
using Unity;
using CommonResources = Alsarel.Resources.Common.Properties.Resources;

namespace Alsarel
{
    /// <summary>
    /// What the shell and the album window do with the grids' export menu items and the time-lapse
    /// export: movies, lenticular assets and time-lapses through their own dialogs, light fields
    /// under a chosen name (further pictures with "-1", "-2" and so on), depth maps and living
    /// pictures into a chosen folder. The context is the window whose grid asked.
    /// </summary>
    internal static class GridExports
    {
        /// <summary>
        /// One frame per picture, in the dialog's order, in a folder named after the movie.
        /// </summary>
        internal static void Timelapse(IUnityContainer container, ILibraryProvider provider, object context, IList<IPicture> pics)
        {
            IExportTimelapseViewModel timelapseVm = container.Resolve<IExportTimelapseViewModel>();
            timelapseVm.MyContext = context;
            timelapseVm.Export(pics);
            if (timelapseVm.ExportMovie)
            {
                string name = Path.GetFileNameWithoutExtension(timelapseVm.FileLocation);
                string folder = Path.Combine(Path.GetDirectoryName(timelapseVm.FileLocation), name);
                IList<string> frameNames = timelapseVm.PicsToExport.Select((pic, index) => string.Format("{0}_{1:D4}", name, index)).ToList();
                provider.ExportPictures(timelapseVm.PicsToExport, folder, name, timelapseVm.ExportType, ExportWarningOption.OverwriteExistingFiles, frameNames);
            }
        }

        internal static void Movies(IUnityContainer container, ILibraryProvider provider, object context, IList<IPicture> pics)
        {
            IExportMovieViewModel movieVm = container.Resolve<IExportMovieViewModel>();
            movieVm.MyContext = context;
            movieVm.Export(pics);
            if (movieVm.ExportMovies)
            {
                string name = Path.GetFileNameWithoutExtension(movieVm.FileLocation);
                provider.ExportMovies(pics, Path.GetDirectoryName(movieVm.FileLocation), name, movieVm.MovieParams, ExportWarningOption.OverwriteExistingFiles, NumberedNames(name, pics));
            }
        }

        /// <summary>
        /// The grid names only the light-field type; the pictures are the window's selection.
        /// </summary>
        internal static void LightField(ILibraryProvider provider, IAppModel appModel, Window owner, IList<IPicture> pics, NGExportType lightFieldType)
        {
            IList<NGExportType> expTypes = new List<NGExportType>();
            SaveFileDialog saveDialog = new SaveFileDialog();
            saveDialog.Filter = AlbumWindowViewModel.GetLightFieldSaveAsFilterString(lightFieldType, ref expTypes);
            saveDialog.FileName = pics.Count == 1 ? pics[0].Name : CommonResources.MultiplePictures;
            saveDialog.InitialDirectory = appModel.LastExportFolder;
            if (saveDialog.ShowDialog(owner.AsWin32Window()) == DialogResult.OK)
            {
                string name = Path.GetFileNameWithoutExtension(saveDialog.FileName);
                appModel.LastExportFolder = Path.GetDirectoryName(saveDialog.FileName);
                provider.ExportPictures(pics, appModel.LastExportFolder, name, expTypes[0], ExportWarningOption.OverwriteExistingFiles, NumberedNames(name, pics));
            }
        }

        /// <summary>
        /// The dialog's folder is already in its parameters' output directory.
        /// </summary>
        internal static void Lenticular(IUnityContainer container, ILibraryProvider provider, object context, IList<IPicture> pics)
        {
            IExportLenticularViewModel lenticularVm = container.Resolve<IExportLenticularViewModel>();
            lenticularVm.MyContext = context;
            lenticularVm.Export(pics);
            if (lenticularVm.ExportImages)
            {
                provider.ExportLenticular(lenticularVm.PicsToExport, lenticularVm.ExportParams);
            }
        }

        /// <summary>
        /// Depth maps, and living pictures (which the export dialog lists as the exploded TIFF
        /// stack folder): each picture under its own name (a depth map under its Id, which the
        /// Import dialog matches) in the chosen folder.
        /// </summary>
        internal static void ToFolder(ILibraryProvider provider, IAppModel appModel, Window owner, IList<IPicture> pics, NGExportType exportType)
        {
            FolderBrowserDialog folderDialog = new FolderBrowserDialog();
            folderDialog.SelectedPath = appModel.LastExportFolder;
            if (folderDialog.ShowDialog(owner.AsWin32Window()) == DialogResult.OK)
            {
                appModel.LastExportFolder = folderDialog.SelectedPath;
                provider.ExportPictures(pics, folderDialog.SelectedPath, string.Empty, exportType, ExportWarningOption.OverwriteExistingFiles, null);
            }
        }

        private static IList<string> NumberedNames(string name, IList<IPicture> pics)
        {
            return pics.Select((p, i) => i == 0 ? name : string.Format("{0}-{1}", name, i)).ToList();
        }
    }
}
