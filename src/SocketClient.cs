/*
 * Keeps the game's TCP connection to the server, shared through the static _clientSocket.
 * ConnectServer starts an asynchronous connect and blocks the caller on TimeoutObject for up to
 * timeoutMSec. OnConnectCallback sets BaseGame.bServerOnline, starts the first receive and signals
 * the event. Each receive decompresses the buffer and appends UTF-8 text to _state.sb; once the
 * text holds the end marker, it is handed to gameManager through ReceiveMsg and bReceiveSocket,
 * and the receive is rearmed. SendData serializes a packet to JSON, compresses it and sends it
 * asynchronously. Failures are recorded in errorContent and either clear bServerOnline or call
 * BaseGame.CallReConnect.
 */
using UnityEngine;
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Text;
using poker.Core.Packet;

public class StateObject
{
	public Socket workSocket = null;

	/// <summary>
	/// 20480 bytes is both the size of each receive and the buffer handed to decompression.
	/// </summary>
	public const int BufferSize = 20480;

	public byte[] buffer = new byte[BufferSize];

	/// <summary>
	/// Accumulates decoded text across receives until a message's end marker arrives.
	/// </summary>
	public StringBuilder sb = new StringBuilder();
}

public class SocketClient : MonoBehaviour
{
	public BaseGame gameManager {
		get {
			return _baseGame;
		}
		set {
			_baseGame = value;
		}
	}

	/// <summary>
	/// Static, so each ConnectServer call replaces the one socket seen by every instance.
	/// </summary>
	public static Socket _clientSocket;
	public string ServerIP = "127.0.0.1";
	public int port = 7531;
	/// <summary>
	/// Bounds both the wait for a connect and the HTTP page check that InternetReconnect makes
	/// through this client.
	/// </summary>
	public int timeoutMSec = 3000; // 3초
	public bool Livein;
	private BaseGame _baseGame;
	private string receiveData = string.Empty;
	
	ManualResetEvent TimeoutObject = null;

	StateObject _state = new StateObject();
	string errorContent = string.Empty;



	public bool IsConnected
	{
		get;
		set;
	}

	void Start()
	{
		// In Livein mode the literal "Domain" is stored instead of an address, so code reading
		// this preference has to resolve the host itself.
		if (Livein) {
			PlayerPrefs.SetString ("ServerIP", "Domain");
		} else {
			PlayerPrefs.SetString("ServerIP",ServerIP);
		}
	}

	public bool ConnectServer()
	{
		try
		{
			// A fresh unsignalled event is created for each attempt, so a signal left from an
			// earlier attempt cannot end this wait.
			TimeoutObject = new ManualResetEvent(false);

			_clientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

			_clientSocket.SetSocketOption(SocketOptionLevel.Tcp, SocketOptionName.NoDelay, true);

			if (Livein)
			{
				try {
					IPHostEntry ipcn = 
						Dns.GetHostEntry("www.game-server.example");
					
					// Only the first resolved IPv4 address (the socket's family) is used, and the port
					// here is always 7531 rather than the port field.
					IPAddress ip = ipcn.AddressList[0];
					foreach (IPAddress addr in ipcn.AddressList) {
						if (addr.AddressFamily == AddressFamily.InterNetwork) {
							ip = addr;
							break;
						}
					}
					_clientSocket.BeginConnect(new IPEndPoint (ip, 7531), new AsyncCallback(OnConnectCallback), _clientSocket);
				} catch(Exception ex)
				{
					string logstr = ex.ToString();
					
					_clientSocket.Close();
					return false;
				}
			}
			else
			{
				_clientSocket.BeginConnect(ServerIP, port, new AsyncCallback(OnConnectCallback), _clientSocket);
			}

			// WaitOne returns false after timeoutMSec with no signal, and the socket is then
			// closed. Because the callback signals on both success and failure, bServerOnline is
			// what tells the two apart.
			if(TimeoutObject.WaitOne(timeoutMSec, false))
			{
				if(BaseGame.bServerOnline)
				{
					return true;
				}
				else
				{
					_clientSocket.Close();
					return false;
				}
			}
			else {

				_clientSocket.Close();
				return false;
			}

			
		}catch (SocketException se) {

			errorContent = string.Format("ConnectServer SocketException Error : {0} ", se.Message.ToString());

			BaseGame.bServerOnline = false;
			
			return false;
			
		}catch (Exception e) {

			errorContent = string.Format("ConnectServer Exception Error : {0} ", e.Message.ToString());

			BaseGame.bServerOnline = false;
			
			return false;
		}
	}

	private bool IsSocketConnected(Socket s)
	{
		try
		{
			// Polls for 10000 microseconds (10 ms). A socket that is readable with zero bytes
			// available has been closed by the peer, and Connected being false also counts as
			// disconnected.
			return !((s.Poll(10000, SelectMode.SelectRead) && (s.Available == 0)) || !s.Connected);
		}
		catch(Exception)
		{
			return false;
		}
	}

	private void OnConnectCallback(IAsyncResult ar) {
		try {
			// Cleared first so that any early exit or exception leaves it false.
			BaseGame.bServerOnline = false;
			// _clientSocket을 복원한다 
			_state.workSocket = (Socket)ar.AsyncState; 

			// null이거나 연결이 되지 않았다면 리턴 
			if(_state.workSocket != null && _state.workSocket.Connected) {
				// 비동기 연결 요청을 처리합니다 
				_state.workSocket.EndConnect(ar);

				// Set only after EndConnect succeeds; ConnectServer reads it once its wait ends.
				BaseGame.bServerOnline = true;

				IAsyncResult result = _state.workSocket.BeginReceive(_state.buffer,
					0,
					StateObject.BufferSize,
					0,
					new AsyncCallback(OnReceiveCallback),
                    _state.workSocket);

				// TimeoutObject is set before this wait, so ConnectServer returns once connected and a
				// server that sends nothing within the timeout keeps its working socket.
				TimeoutObject.Set();
				result.AsyncWaitHandle.WaitOne();

			}else {
				errorContent = string.Format("ConnectCallback workSocket isnot Connected ");
				BaseGame.bServerOnline = false;

				return;
			}
			return;
		}catch (SocketException se) {

			errorContent = string.Format("ConnectCallback SocketException Error : {0} ", se.Message.ToString());

			BaseGame.bServerOnline = false;
			return;
			
		}catch (Exception e) {

			errorContent = string.Format("ConnectCallback Exception Error : {0} ", e.Message.ToString());
			BaseGame.bServerOnline = false;
			return;
			
		} finally {
			// Signals on every path, so a failed callback also ends ConnectServer's wait early
			// instead of running to the timeout.
			TimeoutObject.Set();
		}
	}

	private void OnReceiveCallback(IAsyncResult ar) {
		Socket handler = (Socket)ar.AsyncState;

		// Stays -1 only if EndReceive throws, and that path returns before read is used.
		int read = -1;

		try
		{
			read = handler.EndReceive(ar);
		}
		catch (Exception e)
		{
			errorContent = string.Format("ReceiveCallback EndReceive Error : {0} ", e.Message.ToString());
			BaseGame.bServerOnline = false;
			return;

		}

        try
        {
			// Zero bytes means the server closed the stream, which triggers a reconnect request
			// instead of a new receive.
			if (read > 0)
			{
				byte[] byteData = new byte[read];
				Buffer.BlockCopy(_state.buffer, 0, byteData, 0, read);

				byte[] decompression_buffer = UnityPlugin.DecompressUnity(_state.buffer);

				_state.sb.Append(Encoding.UTF8.GetString(decompression_buffer, 0, decompression_buffer.Length));

				receiveData = _state.sb.ToString ();

				// A message is handed over only whole, once the end marker appears. Since
				// receiveData is the builder's full text, Remove empties the builder, and a fresh
				// zeroed buffer follows.
				if (receiveData.Contains("<!--ENDSOCKET-->"))
				{
					gameManager.ReceiveMsg = receiveData;
					gameManager.bReceiveSocket = true;

					_state.sb.Remove(0, receiveData.Length);
					_state.buffer = new byte[_state.buffer.Length];
				}


				// Rearms the receive for the next chunk; _state.workSocket becomes the state
				// passed to the next callback.
				IAsyncResult result = handler.BeginReceive(_state.buffer,
															0,
															StateObject.BufferSize,
															0,
                                                            new AsyncCallback(OnReceiveCallback), _state.workSocket);
			}
			else {
				errorContent = string.Format("ReceiveCallback ReadData length 0");

				BaseGame.CallReConnect();
				return;
			}
			
		}catch (SocketException se) {
			
			errorContent = string.Format("ReceiveCallback SocketException Error : {0} ", se.Message.ToString());
			BaseGame.bServerOnline = false;
			
		}catch (Exception e) {
			errorContent = string.Format("ReceiveCallback Exception Error : {0} ", e.Message.ToString());

			BaseGame.bServerOnline = false;
		}
	}

	public void SendData(SocketPacket sendPacketData)
	{
		byte[] byteData = null;

		try
		{
			// Every packet gets the stored nickname before it is encoded.
			sendPacketData.reqNickName = PlayerPrefs.GetString("NickName",string.Empty);
			string convrtData = JsonUnity.JsonUnityEncode(sendPacketData);
			byte[] byteOriData = Encoding.UTF8.GetBytes(convrtData);
			byteData = UnityPlugin.CompressUnity(byteOriData);

			// Checked after encoding, so a dropped link is reported through bServerOnline rather
			// than by a send exception.
			if( !IsSocketConnected(_clientSocket))
			{
				errorContent = string.Format("Send Socket Not Connected");
				BaseGame.bServerOnline = false;
				return;
			}
			_clientSocket.BeginSend( byteData, 0, byteData.Length, 0, new AsyncCallback(SendCallback) , _clientSocket);

		}catch (SocketException se) {
			// On WouldBlock, the same bytes are sent once synchronously by briefly switching the
			// socket to blocking mode.
			if (se.SocketErrorCode == SocketError.WouldBlock)
			{
				errorContent = string.Format("Send Data Blocking");
				_clientSocket.Blocking = true;
				_clientSocket.Send(byteData, byteData.Length, 0);
				_clientSocket.Blocking = false;
				//가끔 이쪽으로 타는데 이거는 블록킹이고 방해하지 말라는 상태인데 블록킹을 타면 보냇는지 확신할수 없다.
			}
			else
			{
				errorContent = string.Format("Send Socket Exception Error : {0} ", se.Message.ToString());
				BaseGame.CallReConnect();

			}
			
		}catch (Exception e) {
			errorContent = string.Format("Send Exception Error : {0} ", e.Message.ToString());
			BaseGame.CallReConnect();
		}
		
	}

	/// <summary>
	/// Only completes the send; errors are recorded in errorContent and leave bServerOnline and the
	/// socket untouched.
	/// </summary>
	private void SendCallback(IAsyncResult ar) {
		try {

			// _clientSocket을 복원한다 
			Socket handler = (Socket)ar.AsyncState;

			// 데이터 전송을 종료합니다 
			handler.EndSend(ar);

		}catch (SocketException se) {

			errorContent = string.Format("SendCallback SocketException Error : {0} ", se.Message.ToString());

		}catch (Exception e) {

			errorContent = string.Format("SendCallback Exception Error : {0} ", e.Message.ToString());
		}
	}
	
	/// <summary>Releases the socket.</summary>
	public void ReleaseSocket()
	{
		// Only a connected socket is shut down; any socket is closed.
		if(_clientSocket != null)
		{
			if(_clientSocket.Connected)
				_clientSocket.Shutdown(SocketShutdown.Both);
			_clientSocket.Close();
		}
	}
}
