/*
 * Sends one recorded voice file to a voice server over its own TCP socket. The constructor stores
 * the server address and creates the socket; ConnectServer connects it unless already connected.
 * SendVoice then writes a 4-byte table id, a 4-byte file length and the file bytes in 4096-byte
 * chunks. SendVoice shuts down and closes the socket on success and closes it on failure, so each
 * instance serves a single send. Errors are logged and reported as false.
 */
using UnityEngine;
using System.Net;
using System.Net.Sockets;
using System;
using System.Text;
using System.IO;

public class VoiceChatClient{

	public Socket _VoiceSocket;
	public string ServerIP = "192.168.10.15";
	public int port = 8521;

	public VoiceChatClient(string ip)
	{
		ServerIP =ip;
		_VoiceSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
		
		_VoiceSocket.SetSocketOption(SocketOptionLevel.Tcp, SocketOptionName.NoDelay, true);
	}

	public bool ConnectServer()
	{
		try
		{
			
			// When the socket is already connected, the connect is skipped and the method still
			// returns true.
			if (_VoiceSocket.Connected == false) {
				// "Domain" comes from SocketClient in Livein mode. In that case the host name is
				// resolved and its first IPv4 address (the socket's family) is used.
				if ( ServerIP.Equals ("Domain")) {
				IPHostEntry ipcn = Dns.GetHostEntry("www.game-server.example");
					IPAddress ip = ipcn.AddressList[0];	
					foreach (IPAddress addr in ipcn.AddressList) {
						if (addr.AddressFamily == AddressFamily.InterNetwork) {
							ip = addr;
							break;
						}
					}
					_VoiceSocket.Connect(new IPEndPoint(ip, port));
				}
				else
					_VoiceSocket.Connect(ServerIP, port);
			}
			
		}
		catch (System.Exception e) {
			
			string errorContent = string.Format("ConnectServer SocketException Error : {0} ", e.Message.ToString());
			
			Debug.LogError(errorContent);
			
			return false;
		}
		return true;
	}

	public bool SendVoice(int tableID, string fileName)
	{
		FileStream fs = null;
		try{
			byte[] msg = new byte[4096];
			int count = 0;

			byte[] headerBytes;

				// BitConverter writes in the machine's byte order, so the receiver must read both
				// 4-byte headers in that order.
				headerBytes = System.BitConverter.GetBytes (tableID);
				_VoiceSocket.Send (headerBytes);
			
			fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);

			// The length goes out as a 32-bit int, so the header can only state sizes up to
			// int.MaxValue.
			int length = (int)fs.Length;


			headerBytes = System.BitConverter.GetBytes (length);
			_VoiceSocket.Send(headerBytes);
			// Example: a 10000-byte file goes out in sends of 4096, 4096 and 1808 bytes.
			while ((count = fs.Read(msg, 0, msg.Length)) > 0)
			{
				_VoiceSocket.Send(msg, count, 0);
			}
			fs.Close();
			
			_VoiceSocket.Shutdown(SocketShutdown.Both);
			_VoiceSocket.Close();
			
		}
		catch (System.Exception e) {
			if (fs != null)
				fs.Close();
			_VoiceSocket.Close();
			
			string errorContent = string.Format("ConnectServer SocketException Error : {0} ", e.Message.ToString());
			
			Debug.LogError(errorContent);
			
			return false;
		}
		return true;
	}
}
