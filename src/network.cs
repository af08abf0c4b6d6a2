using System;
using System.Net.Sockets;
using UnityEngine;

/// <summary>
/// TCP client that sends one text message to ipadr on port 8888.
/// </summary>
public class network : MonoBehaviour {
	public string ipadr = "192.168.1.7";
	private Socket socket;
	private IAsyncResult connecting;
	/// <summary>
	/// Connects asynchronously; connectionCallBack finishes the connect and logs the result.
	/// </summary>
	public void connection() {
		socket = new Socket(AddressFamily.InterNetwork,SocketType.Stream,ProtocolType.Tcp);
		connecting = socket.BeginConnect(ipadr, 8888, new AsyncCallback(connectionCallBack), socket);
	}
	/// <summary>
	/// Empty strings are skipped. Waits for the connect that connection() began. The socket closes
	/// after one send, so each message needs a new connection().
	/// </summary>
	public void send(string sendstr) {
		if (sendstr != string.Empty) {
			byte[] buffer = System.Text.Encoding.Default.GetBytes(sendstr);
			connecting.AsyncWaitHandle.WaitOne();
			try {
				socket.Send(buffer);
			} finally {
				socket.Close();
			}
		}
	}
	public void connectionCallBack(IAsyncResult ar) {
		try {
			Socket socket = (Socket)ar.AsyncState;
			socket.EndConnect(ar);
			print("连接成功！");
		} catch (SocketException e) {
			Debug.LogError("连接失败" + e.ToString());
			socket.Close();
		}
	}
}
