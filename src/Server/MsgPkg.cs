/*
 * A message-board packet of three parallel arrays, one post per index. The parameterless
 * constructor makes five slots in each array, with null names and messages and zero numbers.
 */
using System;

namespace Server
{
    /// <summary>
    /// 留言板数据包：同一下标为一条留言（昵称、内容、编号）
    /// </summary>
    [Serializable]
    public class MsgPkg
    {
        public string[] name;
        public string[] msg;
        public int[] number;

        public MsgPkg() : this(5) { }

        public MsgPkg(int size)
        {
            name = new string[size];
            msg = new string[size];
            number = new int[size];
        }
    }
}
