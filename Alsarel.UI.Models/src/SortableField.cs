namespace Alsarel.UI.Models
{
	/// <summary>
	/// This class represents a field on which fields can be sorted, and the corresponding
	/// value of that field.
	/// </summary>
    public class SortableField
	{
	    /// <summary>
	    /// Name identifies the sort field and Value holds its value. Both start null.
	    /// </summary>
	    public string Name { get; set; }
	    public string Value { get; set; }
	}
}
