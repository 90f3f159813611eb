// Stand-in for Photon's client connection: the line of JSON messages to and from the stand-in server
// (stubs/PhotonServer) that PHOTON_SERVER=host:port names. A reader thread queues what arrives; the
// game's main thread takes it in its frame loop (PhotonNetwork.Dispatch).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using ExitGames.Client.Photon;
using UnityEngine;

namespace Photon.Pun
{
	internal class ServerLink
	{
		private readonly TcpClient socket;
		private readonly StreamWriter writer;
		private readonly ConcurrentQueue<JsonObject> received = new ConcurrentQueue<JsonObject>();

		private ServerLink(TcpClient socket)
		{
			this.socket = socket;
			writer = new StreamWriter(socket.GetStream()) { AutoFlush = true };
			new Thread(Read) { IsBackground = true }.Start();
		}

		// Null, with the reason logged, when the address is wrong or nothing answers there.
		internal static ServerLink Open(string address)
		{
			int colon = address.LastIndexOf(':');
			int port;
			if (colon <= 0 || !int.TryParse(address.Substring(colon + 1), out port)) {
				Debug.LogError("PHOTON_SERVER should read host:port, not " + address);
				return null;
			}
			try {
				TcpClient socket = new TcpClient(address.Substring(0, colon), port) { NoDelay = true };
				return new ServerLink(socket);
			} catch (SocketException e) {
				Debug.LogError("Cannot reach the Photon stand-in server at " + address + ": " + e.Message);
				return null;
			}
		}

		private void Read()
		{
			try {
				using (StreamReader reader = new StreamReader(socket.GetStream())) {
					string line;
					while ((line = reader.ReadLine()) != null) received.Enqueue(JsonNode.Parse(line).AsObject());
				}
			} catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is JsonException) {
			}
			received.Enqueue(new JsonObject { ["op"] = "disconnected" });
		}

		internal bool TryTake(out JsonObject message)
		{
			return received.TryDequeue(out message);
		}

		internal void Send(JsonObject message)
		{
			try {
				writer.WriteLine(message.ToJsonString());
			} catch (Exception e) when (e is IOException || e is ObjectDisposedException) {
				Debug.LogError("Lost the Photon stand-in server: " + e.Message);
			}
		}

		internal void Close()
		{
			socket.Close();
		}

		#region Values

		// Property and RPC values keep their type: strings, ints and bools as JSON, the rest tagged.
		internal static JsonNode Encode(object value)
		{
			switch (value) {
				case null: return null;
				case string s: return s;
				case int i: return i;
				case bool b: return b;
				case int[] ints: return new JsonArray(ints.Select(i => (JsonNode)i).ToArray());
				case Vector3 v: return new JsonObject { ["vector"] = new JsonArray(v.x, v.y, v.z) };
				case Quaternion q: return new JsonObject { ["rotation"] = new JsonArray(q.x, q.y, q.z, q.w) };
				default:
					Debug.LogError("The Photon stand-in cannot send a value of type " + value.GetType().Name);
					return null;
			}
		}

		internal static object Decode(JsonNode node)
		{
			if (node == null) return null;
			if (node is JsonArray ints) return ints.Select(i => (int)i).ToArray();
			if (node is JsonObject tagged) {
				float[] n = (tagged["vector"] ?? tagged["rotation"]).AsArray().Select(x => (float)x).ToArray();
				return n.Length == 3 ? (object)new Vector3(n[0], n[1], n[2]) : new Quaternion(n[0], n[1], n[2], n[3]);
			}
			switch (node.GetValueKind()) {
				case JsonValueKind.String: return (string)node;
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return (int)node;
			}
		}

		internal static JsonObject Encode(Hashtable table)
		{
			JsonObject encoded = new JsonObject();
			if (table != null)
				foreach (KeyValuePair<object, object> pair in table) encoded[pair.Key.ToString()] = Encode(pair.Value);
			return encoded;
		}

		internal static Hashtable DecodeTable(JsonNode node)
		{
			Hashtable table = new Hashtable();
			if (node != null)
				foreach (var pair in node.AsObject()) table[pair.Key] = Decode(pair.Value);
			return table;
		}

		#endregion
	}
}
