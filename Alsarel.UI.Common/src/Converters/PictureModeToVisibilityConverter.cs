/*
 * Shows an element in one picture mode only. The parameter is "Mode" or "Mode;Else", for example
 * "Interactive;Hidden". The named mode gives Visible; any other mode gives the Else visibility, or
 * Collapsed when none is given.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Windows;
using System.Linq;

namespace Alsarel.UI.Common.Converters
{
    public class PictureModeToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            PictureMode pictureMode = (PictureMode)value;
            // The parameter must be a non-null string, or Split fails.
            string[] converterValueText = ((string)parameter).Split(';');
            Visibility elseVisibility = Visibility.Collapsed;
            var v = converterValueText[0];
            if (converterValueText.Count() > 1)
            {
                // When the second part does not parse, TryParse sets elseVisibility to
                // default(Visibility), which is Visible.
                Enum.TryParse<Visibility>(converterValueText[1], out elseVisibility);
            }
            PictureMode pictureModeParam;
            if (Enum.TryParse(v, out pictureModeParam) && pictureModeParam==pictureMode)
            {
                return Visibility.Visible;
            }
            return elseVisibility;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Conversion back is not supported and throws.
            throw new NotImplementedException();
        }

    }
}
