/*
 * Describes a colour filter choice for a picture: a name, a preview image file and a post-filter
 * name. Each setter raises a change notification through the base class only when the new value
 * differs from the stored one.
 */
using System;

namespace Alsarel.UI.Models
{
	/// <summary>
	/// This class models the color filters surrounding a picture object.
	/// </summary>
	public class PictureFilter : Alsarel.UI.Common.ModelBase, IPictureFilter
	{
	    //----------------------------------------------------------------------
	    // Properties
	    //----------------------------------------------------------------------

		private string  _imagePath;

	    /// <summary>
	    /// Defaults to "Normal" through the field initializer declared lower in the class.
	    /// </summary>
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
	                OnPropertyChanged("Name");
	            }
	        }
	    }

	    public string ImageFile
	    {
	        get { return _imagePath; }
	        set
	        {
	            if (_imagePath != value)
	            {
	                _imagePath = value;
	                OnPropertyChanged("ImageFile");
	            }
	        }
	    }

	    /// <summary>
	    /// Starts as an empty string rather than null, so callers can compare or display it before
	    /// it is ever set.
	    /// </summary>
	    public string PostFilterName
	    {
	        get { return _postFilterName; }
	        set
	        {
	            if (_postFilterName != value)
	            {
	                _postFilterName = value;
	                OnPropertyChanged("PostFilterName");
	            }
	        }
	    }

	    //----------------------------------------------------------------------
	    // Member variables
	    //----------------------------------------------------------------------

		private string  _name = "Normal";
		private string  _postFilterName = String.Empty;

	}
}
