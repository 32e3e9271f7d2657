/*
 * Builds a framed package: a 4-byte length, a 4-byte flag and then the serialized body. The length
 * counts the flag and the body, so a 20-byte body gives a length of 24 and 28 bytes in all.
 */
using System;
using System.Linq;
using System.Text;
using Server;

public class PksHelper
{
    public static byte[] ProcessSendPkg(ProtocolFlag flag, ProtocolPkg pkg)
    {
        byte[] flagBytes = BitConverter.GetBytes((int)flag);
        byte[] pkgBytes = Serialize.SerializeToBinary(pkg);
        byte[] pkgLenBytes = BitConverter.GetBytes(pkgBytes.Length + flagBytes.Length);
        return pkgLenBytes.Concat(flagBytes).Concat(pkgBytes).ToArray();
    }
}
