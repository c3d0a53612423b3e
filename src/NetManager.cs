/*
 * Socket callbacks never call listeners themselves: they Post closures into mainQueue, so Update
 * must be called every frame for any event, message or heartbeat to happen. Received bytes gather
 * in readBuff until whole frames can be cut from them. Outgoing frames wait in writeQueue, and
 * only its head is ever in flight, so frames leave in order and never interleave. Close either
 * closes at once or waits for the queue to empty.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using UnityEngine;

/// <summary>
/// 网络管理: one TCP connection to the server. Connects and sends asynchronously; connect/close
/// events and received messages are queued and handed to their listeners from Update, on the main
/// thread. A message on the wire is a 2-byte little-endian length, then the encoded name and body.
/// </summary>
public static class NetManager
{
    public enum NetEvent
    {
        ConnectSucc = 1,
        ConnectFail = 2,
        Close = 3,
    }

    public delegate void EventListener(string err);
    public delegate void MsgListener(MsgBase msgBase);

    /// <summary>
    /// Each key maps to one multicast delegate. Removing its last listener leaves a null entry,
    /// which FireEvent checks for.
    /// </summary>
    static Dictionary<NetEvent, EventListener> eventListeners = new Dictionary<NetEvent, EventListener>();
    static Dictionary<string, MsgListener> msgListeners = new Dictionary<string, MsgListener>();

    /// <summary>
    /// Replaced on every Connect. Callbacks carry their own socket, so a late callback from an
    /// older socket can be told apart from the current one.
    /// </summary>
    static Socket socket;
    /// <summary>
    /// Holds received bytes not yet cut into whole frames. It starts at 4096 bytes and doubles
    /// whenever a single frame cannot fit.
    /// </summary>
    static byte[] readBuff = new byte[4096];
    /// <summary>
    /// Count of valid bytes at the front of readBuff. Each receive writes right after them.
    /// </summary>
    static int readCount = 0;
    /// <summary>
    /// Locked on every use, because Send runs on the caller's thread while SendCallback runs on a
    /// socket thread.
    /// </summary>
    static Queue<byte[]> writeQueue = new Queue<byte[]>();
    //主线程待处理的事件和消息
    static Queue<Action> mainQueue = new Queue<Action>();
    static bool isConnecting = false;
    /// <summary>
    /// Set when Close must wait for queued frames. While it is set, Send drops new messages.
    /// </summary>
    static bool isClosing = false;
    /// <summary>
    /// Set by ReConnect so that the next successful connect sends MsgReConnect with the player's
    /// id.
    /// </summary>
    static bool isReConnect = false;
    static string lastIp;
    static int lastPort;

    //心跳
    public static float pingInterval = 30;
    /// <summary>
    /// Seconds without a MsgPong before PingUpdate closes the connection. The static constructor's
    /// listener refreshes lastPongTime.
    /// </summary>
    public static float pongTimeout = 120;
    static float lastPingTime = 0;
    static float lastPongTime = 0;

    /// <summary>
    /// Listeners combine, so adding the same one twice makes it run twice per event.
    /// </summary>
    public static void AddEventListener(NetEvent netEvent, EventListener listener)
    {
        if (eventListeners.ContainsKey(netEvent))
        {
            eventListeners[netEvent] += listener;
        }
        else
        {
            eventListeners[netEvent] = listener;
        }
    }

    public static void RemoveEventListener(NetEvent netEvent, EventListener listener)
    {
        if (eventListeners.ContainsKey(netEvent))
        {
            eventListeners[netEvent] -= listener;
        }
    }

    public static void AddMsgListener(string msgName, MsgListener listener)
    {
        if (msgListeners.ContainsKey(msgName))
        {
            msgListeners[msgName] += listener;
        }
        else
        {
            msgListeners[msgName] = listener;
        }
    }

    public static void RemoveMsgListener(string msgName, MsgListener listener)
    {
        if (msgListeners.ContainsKey(msgName))
        {
            msgListeners[msgName] -= listener;
        }
    }

    static void FireEvent(NetEvent netEvent, string err)
    {
        if (eventListeners.ContainsKey(netEvent) && eventListeners[netEvent] != null)
        {
            eventListeners[netEvent](err);
        }
    }

    static void FireMsg(string msgName, MsgBase msgBase)
    {
        if (msgListeners.ContainsKey(msgName) && msgListeners[msgName] != null)
        {
            msgListeners[msgName](msgBase);
        }
    }

    /// <summary>
    /// Locked because socket threads enqueue while Update dequeues on the main thread.
    /// </summary>
    static void Post(Action action)
    {
        lock (mainQueue)
        {
            mainQueue.Enqueue(action);
        }
    }

    /// <summary>
    /// Remembers ip and port for ReConnect. Resetting readCount and clearing writeQueue keeps bytes
    /// left from an earlier connection from being parsed or sent.
    /// </summary>
    public static void Connect(string ip, int port)
    {
        if (IsConnected() || isConnecting)
        {
            Debug.Log("Connect fail, already connected or connecting");
            return;
        }
        lastIp = ip;
        lastPort = port;
        socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        // Turns off Nagle's algorithm so small frames go out without waiting to be batched.
        socket.NoDelay = true;
        readCount = 0;
        lock (writeQueue)
        {
            writeQueue.Clear();
        }
        isConnecting = true;
        isClosing = false;
        try
        {
            socket.BeginConnect(ip, port, ConnectCallback, socket);
        }
        catch (Exception ex)
        {
            isConnecting = false;
            // An exception from BeginConnect itself, such as a malformed address, surfaces as
            // ConnectFail on the next Update.
            Post(() => FireEvent(NetEvent.ConnectFail, ex.ToString()));
        }
    }

    static void ConnectCallback(IAsyncResult ar)
    {
        Socket s = (Socket)ar.AsyncState;
        try
        {
            s.EndConnect(ar);
            isConnecting = false;
            Post(() =>
            {
                // The heartbeat clocks restart on connect. Otherwise times left from an earlier
                // connection would trip pongTimeout at once.
                lastPingTime = lastPongTime = Time.time;
                FireEvent(NetEvent.ConnectSucc, "");
                if (isReConnect)
                {
                    isReConnect = false;
                    Send(new MsgReConnect { id = GameMain.Instance.id });
                }
            });
            // Starts the receive loop. readCount is 0 here after Connect, so data fills the buffer
            // from its start.
            s.BeginReceive(readBuff, readCount, readBuff.Length - readCount, 0, ReceiveCallback, s);
        }
        catch (Exception ex)
        {
            isConnecting = false;
            isReConnect = false;
            Post(() => FireEvent(NetEvent.ConnectFail, ex.Message));
        }
    }

    static void ReceiveCallback(IAsyncResult ar)
    {
        Socket s = (Socket)ar.AsyncState;
        int count;
        try
        {
            count = s.EndReceive(ar);
        }
        catch (Exception)
        {
            // A failed EndReceive is treated like the peer closing: zero bytes.
            count = 0;
        }
        if (count <= 0)
        {
            //服务器断开
            if (s == socket)
            {
                // Only the current socket is closed and reported. A callback from a socket
                // replaced by a newer Connect just stops.
                s.Close();
                Post(() => FireEvent(NetEvent.Close, "connection closed"));
            }
            return;
        }
        readCount += count;
        OnReceiveData();
        if (readCount == readBuff.Length)
        {
            // A full buffer after parsing means one frame is larger than the buffer. For a
            // 5000-byte frame, 4096 bytes arrive, nothing is cut, and the buffer grows to 8192.
            Array.Resize(ref readBuff, readBuff.Length * 2);
        }
        try
        {
            s.BeginReceive(readBuff, readCount, readBuff.Length - readCount, 0, ReceiveCallback, s);
        }
        catch (Exception)
        {
            // A failure to re-arm the receive is reported as a close.
            Post(() => FireEvent(NetEvent.Close, "connection closed"));
        }
    }

    //处理粘包分包: only whole messages are decoded, the rest waits for more bytes
    static void OnReceiveData()
    {
        // Example: readCount 10 holding 05 00, five body bytes, then 03 00 and one byte. The first
        // frame is cut and start becomes 7. The second frame needs 5 bytes but only 3 remain, so
        // those 3 move to the front and readCount becomes 3.
        int start = 0;
        while (readCount - start >= 2)
        {
            // The length is little-endian and counts the name and body but not these 2 bytes.
            int bodyLength = readBuff[start] | (readBuff[start + 1] << 8);
            if (readCount - start < 2 + bodyLength)
            {
                break;
            }
            byte[] frame = new byte[bodyLength];
            Array.Copy(readBuff, start + 2, frame, 0, bodyLength);
            start += 2 + bodyLength;
            string protoName = MsgBase.DecodeName(frame, 0, out int nameCount);
            // start has already moved past this frame, so a bad name skips only that frame.
            if (protoName == "")
            {
                Debug.Log("OnReceiveData MsgBase.DecodeName fail");
                continue;
            }
            MsgBase msgBase = MsgBase.Decode(protoName, frame, nameCount, bodyLength - nameCount);
            if (msgBase == null)
            {
                continue;
            }
            // protoName and msgBase are declared inside the loop, so each posted closure keeps its
            // own message.
            Post(() => FireMsg(protoName, msgBase));
        }
        Array.Copy(readBuff, start, readBuff, 0, readCount - start);
        readCount -= start;
    }

    /// <summary>
    /// Messages are dropped silently while disconnected or closing.
    /// </summary>
    public static void Send(MsgBase msg)
    {
        if (!IsConnected() || isClosing)
        {
            return;
        }
        byte[] nameBytes = MsgBase.EncodingName(msg);
        byte[] bodyBytes = MsgBase.Encode(msg);
        int len = nameBytes.Length + bodyBytes.Length;
        byte[] sendBytes = new byte[2 + len];
        // The length goes low byte first: 300 becomes 44, 1.
        sendBytes[0] = (byte)(len % 256);
        sendBytes[1] = (byte)(len / 256);
        Array.Copy(nameBytes, 0, sendBytes, 2, nameBytes.Length);
        Array.Copy(bodyBytes, 0, sendBytes, 2 + nameBytes.Length, bodyBytes.Length);
        int queued;
        lock (writeQueue)
        {
            writeQueue.Enqueue(sendBytes);
            queued = writeQueue.Count;
        }
        // Only the Send that makes the queue hold exactly one frame starts sending. Later frames
        // are picked up by SendCallback when the head finishes.
        if (queued == 1)
        {
            BeginSend(socket, sendBytes, 0);
        }
    }

    static void BeginSend(Socket s, byte[] bytes, int offset)
    {
        try
        {
            s.BeginSend(bytes, offset, bytes.Length - offset, 0, ar => SendCallback(ar, bytes, offset), s);
        }
        catch (Exception ex)
        {
            Debug.Log("Socket Send fail " + ex.Message);
        }
    }

    static void SendCallback(IAsyncResult ar, byte[] bytes, int offset)
    {
        Socket s = (Socket)ar.AsyncState;
        int count;
        try
        {
            count = s.EndSend(ar);
        }
        catch (Exception)
        {
            return;
        }
        // On a partial send the rest goes out next: if 60 of a 100-byte frame are sent, the next
        // send starts at offset 60 for 40 bytes.
        if (offset + count < bytes.Length)
        {
            BeginSend(s, bytes, offset + count);
            return;
        }
        byte[] next = null;
        lock (writeQueue)
        {
            // The head stays queued until fully sent. Peek then leaves the next frame as the head
            // while it is in flight.
            writeQueue.Dequeue();
            if (writeQueue.Count > 0)
            {
                next = writeQueue.Peek();
            }
        }
        if (next != null)
        {
            BeginSend(s, next, 0);
        }
        else if (isClosing)
        {
            // A Close that waited for the queue finishes here, after the last frame.
            s.Close();
            Post(() => FireEvent(NetEvent.Close, ""));
        }
    }

    /// <summary>
    /// Does nothing unless connected and not already closing. Either path ends with one Close
    /// event.
    /// </summary>
    public static void Close()
    {
        if (socket == null || !socket.Connected || isClosing)
        {
            return;
        }
        bool pending;
        lock (writeQueue)
        {
            pending = writeQueue.Count > 0;
        }
        if (pending)
        {
            isClosing = true;
        }
        else
        {
            socket.Close();
            Post(() => FireEvent(NetEvent.Close, ""));
        }
    }

    public static bool IsConnected()
    {
        return socket != null && socket.Connected;
    }

    //断线重连
    public static void ReConnect()
    {
        // The flag is set before Connect, so ConnectCallback sees it and sends MsgReConnect once
        // the connect succeeds.
        isReConnect = true;
        Connect(lastIp, lastPort);
    }

    /// <summary>
    /// The lock is held only while dequeuing. An action may therefore Post again or call Send, and
    /// actions posted during the drain still run in this call.
    /// </summary>
    public static void Update()
    {
        while (true)
        {
            Action action;
            lock (mainQueue)
            {
                if (mainQueue.Count == 0)
                {
                    break;
                }
                action = mainQueue.Dequeue();
            }
            action();
        }
        PingUpdate();
    }

    /// <summary>
    /// With the defaults, a ping goes out every 30 seconds. The connection closes after 120 seconds
    /// without a pong, about four missed pings.
    /// </summary>
    static void PingUpdate()
    {
        if (!IsConnected())
        {
            return;
        }
        if (Time.time - lastPingTime > pingInterval)
        {
            Send(new MsgPing());
            lastPingTime = Time.time;
        }
        if (Time.time - lastPongTime > pongTimeout)
        {
            Close();
        }
    }

    /// <summary>
    /// Runs on first use of NetManager, so the pong listener is in place before any Connect.
    /// </summary>
    static NetManager()
    {
        AddMsgListener("MsgPong", msgBase => { lastPongTime = Time.time; });
    }
}
