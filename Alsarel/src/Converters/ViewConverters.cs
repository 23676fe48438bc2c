/*
 * Three WPF value converters feed view-selection bindings. ContextToViewConverter reports whether
 * a bound view model matches the view mode named in the converter parameter.
 * SelectedFilterConverter reports whether a named filter is in a string collection.
 * ViewToCheckedConverter maps a PicViewMode to a checked state and back. The two mode converters
 * parse the parameter as a PicViewMode name and fall back to false, or to AlbumView when
 * converting back.
 */
using System;
using System.Linq;
using System.Windows.Data;

namespace Alsarel.Converters
{
    public class ContextToViewConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            ShellViewModel.PicViewMode mode;

            // The parameter is cast to string, so it must be a string or null; a null or unknown
            // name fails TryParse and the method returns false.
            if (Enum.TryParse<ShellViewModel.PicViewMode>((string)parameter, out mode))
            {
                // In AlbumView mode, either an album or a pictures view model counts as a match.
                if ((mode == ShellViewModel.PicViewMode.AlbumView && value is UI.Images.Module.Common.ViewModel.IAlbumViewModel) ||
                    (mode == ShellViewModel.PicViewMode.AlbumView && value is UI.Images.Module.Common.ViewModel.IPicturesViewModel))
                {
                    return true;
                }
                else if (mode == ShellViewModel.PicViewMode.PictureView && value is UI.Images.Module.Common.ViewModel.IPictureViewModel)
                {
                    var donfModel = value as UI.Images.Module.Common.ViewModel.IPictureViewModel;

                    // PictureView matches only while the filmstrip is hidden, and FilmstripView
                    // below is its complement, so for one picture view model exactly one of the
                    // two modes is true.
                    if (donfModel.ShowingFilmstrip == false)
                    {
                        return true;
                    }
                    else { return false; }
                }
                else if (mode == ShellViewModel.PicViewMode.FilmstripView && value is UI.Images.Module.Common.ViewModel.IPictureViewModel)
                {
                    var donfModel = value as UI.Images.Module.Common.ViewModel.IPictureViewModel;

                    if (donfModel.ShowingFilmstrip == true)
                    {
                        return true;
                    }
                    else { return false; }
                }
            }

            return false;
        }

        /// <summary>
        /// The value passes back unchanged.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }

    class SelectedFilterConverter : IValueConverter
    {

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string filterName = (string)parameter;

            var filtersList = value as System.Collections.ObjectModel.ObservableCollection<string>;

            // A value that is not an ObservableCollection of strings becomes null here, and that
            // case or an empty list gives false.
            if (filtersList != null && filtersList.Count > 0)
            {
                // The comparison ignores case, so a parameter "Sepia" matches an item "sepia".
                var countItem = filtersList.Where
                    (filter => filter.Equals(filterName, StringComparison.InvariantCultureIgnoreCase)).Count();
                return countItem > 0;
            }


            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
    
    public class ViewToCheckedConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            ShellViewModel.PicViewMode mode;

            if (Enum.TryParse<ShellViewModel.PicViewMode>((string)parameter, out mode))
            {
                // The value is unboxed directly, so it must be a PicViewMode.
                var viewType = (ShellViewModel.PicViewMode)value;
                return mode == viewType;
            }

            return false;

        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            ShellViewModel.PicViewMode mode;

            // The incoming value is ignored; the mode named by the parameter is returned whatever
            // it is.
            if (Enum.TryParse<ShellViewModel.PicViewMode>((string)parameter, out mode))
            {
                return mode;
            }
            
            return ShellViewModel.PicViewMode.AlbumView;
        }

        #endregion
    }
}
