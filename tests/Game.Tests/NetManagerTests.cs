/*
 * Exercises NetManager directly against a raw TCP listener, without a game server. It checks
 * connection events, length-prefixed framing, frames split or joined across reads, skipping of a
 * frame no listener handles, and that message listeners fire only from Update. It also round-trips
 * an identity record through SequrtCoding. NetManager's listeners are static, so the test removes
 * them and closes the connection when it finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

public class NetManagerTests
{
    /// <summary>
    /// Builds the wire form: a two-byte length, low byte first, counting only the name and body.
    /// For example, a length of 300 gives the bytes 44 and 1.
    /// </summary>
    static byte[] Frame(MsgBase msg)
    {
        byte[] name = MsgBase.EncodingName(msg), body = MsgBase.Encode(msg);
        int len = name.Length + body.Length;
        return new[] { (byte)(len % 256), (byte)(len / 256) }.Concat(name).Concat(body).ToArray();
    }

    /// <summary>
    /// Overwriting protoName gives the frame a protocol name that no listener is registered for.
    /// </summary>
    static byte[] UnknownFrame()
    {
        var msg = new MsgKick { protoName = "MsgNoSuchThing" };
        return Frame(msg);
    }

    [Fact]
    public void SplitAndJoinedMessagesArriveWholeInOrderOnlyFromUpdate()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        var got = new List<string>();
        NetManager.MsgListener onChat = m => got.Add(((MsgTalkMassage)m).massage);
        bool connected = false;
        NetManager.EventListener onConnect = e => connected = true;
        NetManager.AddMsgListener("MsgTalkMassage", onChat);
        NetManager.AddEventListener(NetManager.NetEvent.ConnectSucc, onConnect);
        try
        {
            NetManager.Connect("127.0.0.1", port);
            Socket server = listener.AcceptSocket();
            // The connect event is delivered only through Update, so the test polls Update for up
            // to 100 × 20 ms.
            for (int i = 0; i < 100 && !connected; i++) { Thread.Sleep(20); NetManager.Update(); }
            Assert.True(connected);

            byte[] first = Frame(new MsgTalkMassage { massage = "一" });
            // Only the first five bytes are sent, so the client must hold a partial frame until
            // the rest arrives.
            server.Send(first.Take(5).ToArray());
            Thread.Sleep(100);
            server.Send(first.Skip(5).Concat(UnknownFrame()).Concat(Frame(new MsgTalkMassage { massage = "二" }))
                .Concat(Frame(new MsgTalkMassage { massage = "三" })).ToArray());
            Thread.Sleep(300);
            // Nothing is dispatched while the bytes sit received but unprocessed; listeners run
            // only inside Update.
            Assert.Empty(got);
            NetManager.Update();
            // The three chats arrive whole and in order, and the unknown frame between them is
            // passed over without breaking the parsing of the frames after it.
            Assert.Equal(new[] { "一", "二", "三" }, got);

            NetManager.Send(new MsgTalkMassage { massage = "hello" });
            var buff = new byte[256];
            server.ReceiveTimeout = 2000;
            int n = server.Receive(buff);
            // Send produces exactly the same framing that Frame builds.
            Assert.Equal(Frame(new MsgTalkMassage { massage = "hello" }), buff.Take(n).ToArray());
            server.Close();
        }
        finally
        {
            // Listeners and the connection live in static state, so they are cleared even when an
            // assertion fails, keeping later tests unaffected.
            NetManager.RemoveMsgListener("MsgTalkMassage", onChat);
            NetManager.RemoveEventListener(NetManager.NetEvent.ConnectSucc, onConnect);
            NetManager.Close();
            listener.Stop();
        }
    }

    [Fact]
    public void IdentityRecordIsStoredEncodedAndDecodesExactly()
    {
        string record = "{\"name\":\"张三\",\"idcard\":\"11010119900307803X\"}";
        SequrtCod cod = SequrtCoding.EnCoding(record);
        // The encoded body differs from the plain UTF-8 bytes, yet decoding returns the exact
        // original string.
        Assert.NotEqual(System.Text.Encoding.UTF8.GetBytes(record), cod.body);
        Assert.Equal(record, SequrtCoding.DeCoding(cod));
    }
}
