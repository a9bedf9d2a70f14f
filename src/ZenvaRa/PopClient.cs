using System;
using System.Net.Sockets;

namespace ZenvaRa
{
	public class PopClient
	{
		private string address;
		private int port;

		public PopClient(string address, int port)
		{
			this.address = address;
			this.port = port;
		}

		private string getResponse(NetworkStream stream)
		{
			int tmp;
			string response = "";
			for(tmp = stream.ReadByte(); tmp > '\n'; tmp = stream.ReadByte())
			{
				char c = (char)tmp;
				response += c;
			}

			return response;
		}

		private void sendMessage(NetworkStream stream, string message)
		{
			stream.Write(System.Text.Encoding.ASCII.GetBytes(message), 0, message.Length);
			stream.Flush();
		}

		public PopResult test(string user, string pass)
		{
			TcpClient tc = null;
			try
			{
				tc = new TcpClient(address, port);
			}catch(Exception)
			{
				return PopResult.ConnectError;
			}

			NetworkStream stream = tc.GetStream();
			string response = getResponse(stream);

			if(response.IndexOf("+OK") != 0)
			{
				stream.Close();
				return PopResult.NoResponse;
			}

			string message = "USER "+ user + "\n";
			sendMessage(stream, message);
			response = getResponse(stream);

			if(response.IndexOf("+OK") != 0)
			{
				stream.Close();
				return PopResult.UserPassError;
			}

			message = "PASS "+ pass + "\n";
			sendMessage(stream, message);
			response = getResponse(stream);

			if(response.IndexOf("+OK") != 0)
			{
				stream.Close();
				return PopResult.UserPassError;
			}

			message = "QUIT\n";
			sendMessage(stream, message);
			response = getResponse(stream);

			tc.Close();

			return PopResult.OK;
		}
	}
}
