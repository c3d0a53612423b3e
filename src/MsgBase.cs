/*
 * Serializes messages as UTF-8 JSON with JsonUtility and frames the protocol name as a two-byte
 * little-endian length followed by its UTF-8 bytes. Decode resolves the concrete type from the
 * name with Type.GetType, so the name must match a loadable class. DecodeName reports through
 * count how many bytes the prefix used, and returns an empty string with count 0 when the buffer
 * is too short or the length is not positive.
 */
using UnityEngine;
public class MsgBase 
{
    public string protoName = "";
    /// <summary>
    /// 编码
    /// </summary>
    /// <param name="msgBase"></param>
    /// <returns></returns>
    public static byte[] Encode(MsgBase msgBase)
    {
        string str = JsonUtility.ToJson(msgBase);
        return System.Text.Encoding.UTF8.GetBytes(str);
    }

    /// <summary>
    /// 解码
    /// </summary>
    /// <param name="protoName"></param>
    /// <param name="bytes"></param>
    /// <param name="offset"></param>
    /// <param name="count"></param>
    /// <returns></returns>
    public static MsgBase Decode(string protoName, byte[] bytes, int offset, int count)
    {
        string str = System.Text.Encoding.UTF8.GetString(bytes, offset, count);
        MsgBase msgBase = null;
        // A parse failure is logged and gives null instead of an exception.
        try
        {
            msgBase = (MsgBase)JsonUtility.FromJson(str, System.Type.GetType(protoName));
        }
        catch (System.Exception e) {
            msgBase = null;
            Debug.Log(e.ToString());        
        }
        return msgBase;
    }

    /// <summary>
    /// 协议名编码
    /// </summary>
    /// <param name="msgBase"></param>
    /// <returns></returns>
    public static byte[] EncodingName(MsgBase msgBase)
    {
        byte[] nameBytes = System.Text.Encoding.UTF8.GetBytes(msgBase.protoName);
        short len = (short)nameBytes.Length;
        byte[] bytes = new byte[2 + len];
        // The low byte comes first: a 300-byte name gives 44 and then 1.
        bytes[0] = (byte)(len % 256);
        bytes[1] = (byte)(len / 256);
        System.Array.Copy(nameBytes, 0, bytes, 2, len);
        return bytes;
    }

    /// <summary>
    /// 协议名解码
    /// </summary>
    /// <param name="bytes"></param>
    /// <param name="offset"></param>
    /// <param name="count"></param>
    /// <returns></returns>
    public static string DecodeName(byte[] bytes, int offset, out int count)
    {
        count = 0;
        if (offset + 2 > bytes.Length)
        {
            return "";
        }
        // Rebuilds the little-endian length that EncodingName wrote.
        short len = (short)((bytes[offset + 1] << 8) | bytes[offset]);
        if (len <= 0)
        {
            return "";
        }
        if (offset + 2 + len > bytes.Length)
        {
            return "";
        }
        count = 2 + len;
        return System.Text.Encoding.UTF8.GetString(bytes, offset + 2, len);
    }
}
