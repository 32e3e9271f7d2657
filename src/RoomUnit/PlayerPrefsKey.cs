/*
 * Holds key strings for PlayerPrefs entries, such as season, file number, price, year and month,
 * as constants.
 */
namespace RoomUnit
{
    public sealed class PlayerPrefsKey
    {
        public const string SEASON = "Season";
        public const string FILENUMBER = "FileNumber";
        public const string PRICE = "Price";
        public const string YEAR = "Year";
        public const string MONTH = "Month";
    }
}
