/*
 * Lists crop aspect choices by fixed integer values, from as-shot and custom to set ratios.
 */
namespace Alsarel.UI.Models
{
    public enum NGCropMode
    {
        AsShot = 0,
        Custom = 1,
        ThreeByTwo = 2,
        SixteenByNine = 3,
        FourByThree = 4,
        OneByOne = 5,
        FourByFive = 6,
        FiveBySeven = 7,
        EightHalfByEleven = 8,
        SixteenByTen = 9,
    }
}
