/*
 * Holds the names of DragonBones animations passed to Play and FadeIn. DoorUnit uses DOORCLOSE,
 * and RadioUnit uses RADIOLOOP and the three music stages: start, loop and end.
 */
namespace RoomUnit
{
    public class OtherAction
    {
        public const string DOOROPEN = "open";
        public const string DOORCLOSE = "close";
        public const string RADIOLOOP = "xunhuan";
        public const string MUSICSTART = "start";
        public const string MUSICLOOP = "loop";
        public const string MUSICEND = "end";
        public const string ROLESTAMP = "gay";
        public const string ROLESLEEP = "sleep";
        public const string ROLESKR = "skr";
        public const string ROLEFONDLECAT = "lu";
        public const string ROLEREAD = "read";
        public const string ROLESTRETCH = "tou";
        public const string SPRING = "chun_";
        public const string SUMMER = "xia_";
        public const string AUTUMN = "qiu_";
        public const string WINTER = "dong_";
    }
}
