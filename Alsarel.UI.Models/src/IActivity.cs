namespace Alsarel.UI.Models
{
	/// <summary>
	/// This interface defines the properties and methods required to display the progress
    /// of a long-running action in a progress indicator that's bound to the properties of this
    /// object.
	/// </summary>
    public interface IActivity
	{
        string ItemName { get; set; }
        bool IsIndeterminate { get; set; }
        /// <summary>
        /// CurrentProgress is expected to lie within MinValue..MaxValue. An indeterminate indicator
        /// shows no position.
        /// </summary>
        int MinValue { get; set; }
        int MaxValue { get; set; }
        int CurrentProgress { get; set; }
    }
}
