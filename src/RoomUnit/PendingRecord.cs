/*
 * Declares an internal class with no members.
 */
namespace RoomUnit
{
    internal class PendingRecord
    {
    }
}
