/*
 * Keeps one TCP connection to the game server and turns its byte stream into typed packages for
 * main-thread listeners. Socket callbacks run off the main thread, so received packages pass
 * through a locked queue. Update drains that queue each frame and calls the handler registered for
 * each package's flag. Outgoing packages are framed by PksHelper, and incoming ones are
 * reassembled by ReceivePkg. Once connected, a keep-alive goes out every 60 seconds of frame time,
 * and exceptions caught around socket calls end in Close.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;
using UnityEngine;
using Server;
using RoomUnit;

public class CmdPackge
{
    public ProtocolFlag flag;
    public ProtocolPkg pkg;
}

public class Network : UnitySingleton<Network>
{
    private Socket _clientSocket;
    private string _serverIP = "203.0.113.6";
    private int _port = 6688;

    private ReceivePkg _receivePkg;

    /// <summary>
    /// The socket callback thread fills this queue and Update empties it, and every access holds
    /// its lock.
    /// </summary>
    private Queue<CmdPackge> _messageQueue = new Queue<CmdPackge>();
    private Dictionary<ProtocolFlag, NetworkHandle> _messageListeners = new Dictionary<ProtocolFlag, NetworkHandle>();

    private ProtocolPkg _heartPkg = new ProtocolPkg();
    private float OUTTIME = 60f;
    private bool _isConncet;
    private float _outTime;

    /// <summary>
    /// Counts connect attempts that finished unconnected; the first three such failures each start
    /// another attempt, and after that the callback makes no retry.
    /// </summary>
    private int _outCount;

    public void InitNetwork()
    {
        // Returns when a socket already exists, so repeated calls keep the first connection and
        // add no second KeepAlive handler.
        if (_clientSocket != null)
            return;

        if (PlayerPrefs.HasKey("ServerIP")) _serverIP = PlayerPrefs.GetString("ServerIP");
        _receivePkg = new ReceivePkg();
        ConnectServer();

        // Replies with this flag reach an empty handler, so Update drains them without effect.
        AddServiceListener(ProtocolFlag.KeepAlive, (CmdPackge pkg) => { });
    }

    public void ReConnectServer()
    {
        if (_clientSocket != null)
        {
            _clientSocket.Close();
        }
        ConnectServer();
    }

    private void ConnectServer()
    {
        try
        {
            _clientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            IPAddress address = IPAddress.Parse(_serverIP);
            IPEndPoint endPoint = new IPEndPoint(address, _port);
            _clientSocket.BeginConnect(endPoint, ConnectCallback, _clientSocket);
        }
        catch (Exception)
        {
            Close();
        }
    }

    void ConnectCallback(IAsyncResult result)
    {
        try
        {
            if (!_clientSocket.Connected)
            {
                ((Socket)result.AsyncState).Close();
                _outCount += 1;
                if (_outCount <= 3)
                {
                    ConnectServer();
                }
                return;
            }
            _clientSocket.EndConnect(result);
            _isConncet = true;
            ReceivePkg();
        }
        catch (Exception)
        {
            Close();
        }
    }

    void ReceivePkg()
    {
        try
        {
            if (!_clientSocket.Connected)
            {
                Close();
                return;
            }
            _clientSocket.BeginReceive(_receivePkg.Buffer, _receivePkg.Offset, _receivePkg.Size, SocketFlags.None, RecevieCallback, _clientSocket);
        }
        catch (Exception)
        {
            Close();
        }
    }

    void RecevieCallback(IAsyncResult result)
    {
        try
        {
            if (!_clientSocket.Connected)
                return;
            int len = _clientSocket.EndReceive(result);
            if (len <= 0)
            {
                // The server closed the connection: close this end too, so the next send reconnects.
                Close();
                return;
            }
            // Complete packages go to ParseMsg; a partial one stays in the buffer for the next
            // read.
            _receivePkg.ParseMsg(len, ParseMsg);
            ReceivePkg();
        }
        catch (Exception)
        {
            Close();
        }
    }

    void ParseMsg(CmdPackge cmdPkg)
    {
        lock (_messageQueue)
        {
            _messageQueue.Enqueue(cmdPkg);
        }
    }

    public void SendPkg(ProtocolFlag flag, ProtocolPkg pkg)
    {
        // When disconnected, this call only starts a reconnect; the package is not sent or kept.
        if (!_clientSocket.Connected)
        {
            ReConnectServer();
            return;
        }

        byte[] sendBytes = PksHelper.ProcessSendPkg(flag, pkg);
        try
        {
            _clientSocket.BeginSend(sendBytes, 0, sendBytes.Length, SocketFlags.None, SendCallback, _clientSocket);
        }
        catch (Exception)
        {
            Close();
        }
    }

    void SendCallback(IAsyncResult result)
    {
        try
        {
            _clientSocket.EndSend(result);
        }
        catch (Exception)
        {
            Close();
        }
    }

    private void Update()
    {
        SendHeartbeat();
        lock (_messageQueue)
        {
            while (_messageQueue.Count > 0)
            {
                CmdPackge cmd = _messageQueue.Dequeue();
                if (_messageListeners.ContainsKey(cmd.flag))
                {
                    // Handlers run on the main thread while the queue lock is held.
                    _messageListeners[cmd.flag].Invoke(cmd);
                }
            }
        }
    }

    void SendHeartbeat()
    {
        if (!_isConncet)
            return;
        // Example: at 60 fps deltaTime is about 0.0167, so the counter passes 60 after about 3600
        // frames and one KeepAlive package is sent.
        _outTime += Time.deltaTime;

        if (_outTime > OUTTIME)
        {
            _outTime = 0;
            SendPkg(ProtocolFlag.KeepAlive, _heartPkg);
        }
    }

    public void Close()
    {
        if (_clientSocket == null)
            return;
        try
        {
            if (_clientSocket.Connected)
            {
                // Shutdown can throw on a half-broken socket; the empty catch lets Close still
                // release the socket and reset the keep-alive state.
                _clientSocket.Shutdown(SocketShutdown.Both);
            }
        }
        catch (Exception)
        {
        }
        _clientSocket.Close();
        _isConncet = false;
        _outTime = 0;
    }

    public void AddServiceListener(ProtocolFlag flag, NetworkHandle handler)
    {
        if (_messageListeners.ContainsKey(flag))
        {
            // Handlers for one flag are combined into a multicast delegate and run in the order
            // they were added.
            _messageListeners[flag] += handler;
        }
        else
        {
            _messageListeners.Add(flag, handler);
        }
    }

    public void RemoveServiceListener(ProtocolFlag flag, NetworkHandle handler)
    {
        if (!_messageListeners.ContainsKey(flag))
            return;

        _messageListeners[flag] -= handler;
        // Removing the last handler leaves null, so the key is dropped and Update skips that flag.
        if (_messageListeners[flag] == null)
        {
            _messageListeners.Remove(flag);
        }
    }

    public delegate void NetworkHandle(CmdPackge pkg);
}
