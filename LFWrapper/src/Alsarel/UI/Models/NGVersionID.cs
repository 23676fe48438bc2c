/*
 * Lists version identifiers whose numeric values match their version numbers, one to five.
 */
namespace Alsarel.UI.Models
{
    public enum NGVersionID
    {
        Version5 = 5,
        Version4 = 4,
        Version3 = 3,
        Version2 = 2, 
        Version1 = 1
    }
}
