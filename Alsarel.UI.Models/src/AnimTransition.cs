/*
 * Holds one animation transition for the UI: a display name, an image file, an icon file and a
 * transition type. Each setter stores the value and raises a change notification through the base
 * class only when the value actually differs, so bound views refresh without redundant events.
 * Name starts as "Crossfade", while the other fields start unset.
 */
namespace Alsarel.UI.Models
{
	/// <summary>
	/// This class represents a value object for a single animation transition.
	/// </summary>
    public class AnimTransition : Alsarel.UI.Common.ModelBase, IAnimTransition
	{
	    //----------------------------------------------------------------------
	    // Properties
	    //----------------------------------------------------------------------

	    private string _name = "Crossfade";
	    private string _imagePath;
	    private string _iconFile;
	    private NGPlaylistItemTransition _typeOfTransition;

	    public string Name
	    {
	        get
	        {
	            return _name;
	        }
	        set
	        {
	            if (_name != value)
	            {
	                _name = value;
	                // The string passed here must match the property name exactly, or bindings
	                // listening for Name will not update; the same holds for each setter below.
	                OnPropertyChanged("Name");
	            }
	        }
	    }

	    public string ImageFile
	    {
	        get
	        {
	            return _imagePath;
	        }
	        set
	        {
	            if (_imagePath != value)
	            {
	                _imagePath = value;
	                OnPropertyChanged("ImageFile");
	            }
	        }
	    }

	    public string IconFile
	    {
	        get
	        {
	            return _iconFile;
	        }
	        set
	        {
	            if (_iconFile != value)
	            {
	                _iconFile = value;
	                OnPropertyChanged("IconFile");
	            }
	        }
	    }

	    public NGPlaylistItemTransition TypeOfTransition
	    {
	        get
	        {
	            return _typeOfTransition;
	        }
	        set
	        {
	            if (_typeOfTransition != value)
	            {
	                _typeOfTransition = value;
	                OnPropertyChanged("TypeOfTransition");
	            }
	        }
	    }
	}
}
