/*
 * Models a named playlist holding an observable list of pictures; each setter raises a change
 * notification only when the value differs.
 */
using System.Collections.ObjectModel;

namespace Alsarel.UI.Models
{
	/// <summary>
	/// This class models a playlist: a named collection of pictures.
	/// </summary>
    public class Playlist2 : Alsarel.UI.Common.ModelBase, IPlaylist2
	{
	    //----------------------------------------------------------------------
	    // Properties
	    //----------------------------------------------------------------------
	    private ObservableCollection<IPicture> _pictures;
	    private string _name;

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

	    /// <summary>
	    /// Null until a collection is assigned. Replacing the collection raises "Pictures"; adding
	    /// or removing items is reported by the collection's own CollectionChanged event instead.
	    /// </summary>
	    public ObservableCollection<IPicture> Pictures
	    {
	        get
	        {
	            return _pictures;
	        }
	        set
	        {
	            if (_pictures != value)
	            {
	                _pictures = value;
	                OnPropertyChanged("Pictures");
	            }
	        }
	    }
	}
}
