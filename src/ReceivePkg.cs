/*
 * Collects received bytes and cuts out each complete package, reading the same length-then-flag
 * framing that PksHelper writes with BitConverter.
 */
using System.Net.Sockets;
using System;
using Server;
using UnityEngine;

public class ReceivePkg
{
    public byte[] Buffer { get; private set; } = new byte[1024 * 8];

    public int Offset { get; private set; }
    /// <summary>
    /// This is the free space after the unparsed bytes, and Network passes it as the receive count.
    /// </summary>
    public int Size { get { return Buffer.Length - Offset; } }

    public void ParseMsg(int recevieLen, Action<CmdPackge> parse)
    {
        Offset += recevieLen;//该值为本次接受结果加上之前未处理结果
        while (true)
        {
            if (Offset <= 4)//数据小于4则不足一个完整的包头
                break;

            int pkgLen = BitConverter.ToInt32(Buffer, 0);//包长度 = 4 + 内容大小
            if (pkgLen > Offset - 4)//数据未接受完成
            {
                // A package longer than the buffer gets a buffer it fits in, so receiving goes on.
                if (pkgLen + 4 > Buffer.Length)
                {
                    byte[] buffer = Buffer;
                    Array.Resize(ref buffer, pkgLen + 4);
                    Buffer = buffer;
                }
                break;
            }

            ProtocolFlag flag = (ProtocolFlag)BitConverter.ToInt32(Buffer, 4);//协议包类型

            byte[] pkgbuffer = new byte[pkgLen - 4];
            // Example: a 20-byte body arrives as 28 bytes with length 24; once Offset reaches 28,
            // bytes 8 to 27 are copied out and deserialized.
            Array.Copy(Buffer, 8, pkgbuffer, 0, pkgbuffer.Length);//截取整个包的内容
            ProtocolPkg pkg = (ProtocolPkg)Serialize.BinaryToSerialize(pkgbuffer);//对内容进行反序列化

            int consumedLen = pkgLen + 4;
            // Leftover bytes of the next package move to the front, so parsing always reads its
            // header at index 0.
            Array.Copy(Buffer, consumedLen, Buffer, 0, Offset - consumedLen);
            Offset -= consumedLen;//修改offset值
            parse(new CmdPackge { flag = flag, pkg = pkg });
        }
    }
}
