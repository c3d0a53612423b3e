using System;

/// <summary>
/// 加密后的身份记录
/// </summary>
[Serializable]
public class SequrtCod
{
    public byte[] body;
}

/// <summary>
/// 身份记录编码: the record's UTF-8 bytes are mixed with a position-dependent key, so it is not
/// stored as plain text; DeCoding reverses it exactly.
/// </summary>
public class SequrtCoding
{
    private static byte Key(int i)
    {
        return (byte)(0x5A + i * 7);
    }

    public static SequrtCod EnCoding(string text)
    {
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(text);
        for (int i = 0; i < bytes.Length; i++)
        {
            bytes[i] = (byte)(bytes[i] ^ Key(i));
        }
        return new SequrtCod { body = bytes };
    }

    public static string DeCoding(SequrtCod cod)
    {
        byte[] bytes = new byte[cod.body.Length];
        for (int i = 0; i < bytes.Length; i++)
        {
            bytes[i] = (byte)(cod.body[i] ^ Key(i));
        }
        return System.Text.Encoding.UTF8.GetString(bytes);
    }
}
