// Stand-in for Photon's server (its master and game servers in one): a local TCP server that the games'
// PhotonNetwork stand-ins reach when PHOTON_SERVER=host:port names it. It keeps the rooms with their
// players, master client and properties, lists the rooms to clients in the lobby, and relays each room
// event in order to the room's other clients, keeping instantiations and buffered RPCs for later joiners.
// One JSON object a line each way; "op" names the message.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using System.Threading;

class Client
{
	public StreamWriter writer;
	public Room room;
	public int actor;
	public JsonObject properties = new JsonObject();
	public bool inLobby;
}

class Room
{
	public string name;
	public int maxPlayers;
	public bool open, visible;
	public JsonObject properties;
	public string[] lobbyKeys;
	public readonly List<Client> players = new List<Client>();
	public Client master;
	public int nextActor = 1;
	// Instantiations and buffered RPCs, with the actor that sent them.
	public readonly List<(int actor, string line)> cache = new List<(int, string)>();

	public bool Full { get { return maxPlayers > 0 && players.Count >= maxPlayers; } }
}

static class Server
{
	static readonly object gate = new object();
	static readonly List<Client> clients = new List<Client>();
	static readonly List<Room> rooms = new List<Room>();

	static void Main(string[] args)
	{
		int port = 0;
		if (args.Length != 1 || !int.TryParse(args[0], out port)) {
			Console.Error.WriteLine("usage: PhotonServer PORT   (0 takes a free port)");
			return;
		}
		TcpListener listener = TcpListener.Create(port);
		listener.Start();
		Console.WriteLine("Photon stand-in server listening on port " + ((System.Net.IPEndPoint)listener.LocalEndpoint).Port);
		while (true) {
			TcpClient socket = listener.AcceptTcpClient();
			new Thread(() => Serve(socket)) { IsBackground = true }.Start();
		}
	}

	static void Serve(TcpClient socket)
	{
		socket.NoDelay = true;
		Client client = new Client();
		client.writer = new StreamWriter(socket.GetStream()) { AutoFlush = true };
		lock (gate) clients.Add(client);
		try {
			using (StreamReader reader = new StreamReader(socket.GetStream())) {
				string line;
				while ((line = reader.ReadLine()) != null) {
					lock (gate) Handle(client, JsonNode.Parse(line).AsObject(), line);
				}
			}
		} catch (Exception e) {
			Console.Error.WriteLine("Client dropped: " + e.Message);
		}
		lock (gate) {
			Leave(client);
			clients.Remove(client);
		}
		socket.Close();
	}

	static void Handle(Client client, JsonObject message, string line)
	{
		string op = (string)message["op"];
		Room room = client.room;
		switch (op) {
			case "create":
				string name = (string)message["room"];
				if (string.IsNullOrEmpty(name)) name = Guid.NewGuid().ToString();
				if (FindRoom(name) != null) {
					Fail(client, op, 32766, "A room of that name is already open.");
					return;
				}
				room = new Room {
					name = name,
					maxPlayers = (int)message["maxPlayers"],
					open = (bool)message["open"],
					visible = (bool)message["visible"],
					properties = (JsonObject)message["properties"]?.DeepClone() ?? new JsonObject(),
					lobbyKeys = message["lobbyKeys"]?.AsArray().Select(k => (string)k).ToArray() ?? new string[0]
				};
				rooms.Add(room);
				Enter(client, room, message, true);
				break;
			case "join":
				room = FindRoom((string)message["room"]);
				if (room == null) Fail(client, op, 32758, "No room of that name.");
				else if (!room.open) Fail(client, op, 32764, "That room is closed.");
				else if (room.Full) Fail(client, op, 32765, "That room is full.");
				else Enter(client, room, message, false);
				break;
			case "joinAny":
				room = rooms.FirstOrDefault(r => r.visible && r.open && !r.Full);
				if (room == null) Fail(client, op, 32760, "No open room to join.");
				else Enter(client, room, message, false);
				break;
			case "leave":
				Leave(client);
				break;
			case "lobby":
				client.inLobby = true;
				Send(client, RoomList());
				break;
			case "roomProperties":
				if (room == null) return;
				Merge(room.properties, (JsonObject)message["properties"]);
				Relay(client, line, false);
				ListRooms();
				break;
			case "playerProperties":
				if (room == null) return;
				Merge(client.properties, (JsonObject)message["properties"]);
				Relay(client, line, false);
				break;
			case "instantiate":
			case "rpc":
				if (room == null) return;
				Relay(client, line, op == "instantiate" || (bool)message["buffered"]);
				break;
		}
	}

	static Room FindRoom(string name)
	{
		return rooms.FirstOrDefault(r => r.name == name);
	}

	static void Fail(Client client, string op, int code, string text)
	{
		Send(client, new JsonObject { ["op"] = "failed", ["call"] = op, ["code"] = code, ["message"] = text });
	}

	// The joiner gets the room as it is, then what is kept for later joiners; the others learn of it.
	static void Enter(Client client, Room room, JsonObject message, bool created)
	{
		Leave(client);
		client.inLobby = false;
		client.room = room;
		client.actor = room.nextActor++;
		client.properties = (JsonObject)message["playerProperties"]?.DeepClone() ?? new JsonObject();
		room.players.Add(client);
		if (room.master == null) room.master = client;

		JsonArray players = new JsonArray();
		foreach (Client player in room.players)
			players.Add(new JsonObject { ["actor"] = player.actor, ["properties"] = player.properties.DeepClone() });
		Send(client, new JsonObject {
			["op"] = "joined", ["created"] = created, ["room"] = room.name, ["maxPlayers"] = room.maxPlayers,
			["properties"] = room.properties.DeepClone(), ["players"] = players, ["actor"] = client.actor, ["master"] = room.master.actor
		});
		foreach (var cached in room.cache) Write(client, cached.line);

		JsonObject entered = new JsonObject { ["op"] = "entered", ["actor"] = client.actor, ["properties"] = client.properties.DeepClone() };
		foreach (Client other in room.players)
			if (other != client) Send(other, entered);
		ListRooms();
	}

	// As Photon does by default, what the leaver instantiated or buffered goes with it, and the next
	// player becomes master if the leaver was.
	static void Leave(Client client)
	{
		Room room = client.room;
		if (room == null) return;
		client.room = null;
		room.players.Remove(client);
		room.cache.RemoveAll(c => c.actor == client.actor);
		if (room.players.Count == 0) {
			rooms.Remove(room);
		} else {
			if (room.master == client) room.master = room.players[0];
			JsonObject left = new JsonObject { ["op"] = "left", ["actor"] = client.actor, ["master"] = room.master.actor };
			foreach (Client other in room.players) Send(other, left);
		}
		ListRooms();
	}

	// To the room's other clients, marked with the sender's actor number.
	static void Relay(Client client, string line, bool keep)
	{
		JsonObject message = JsonNode.Parse(line).AsObject();
		message["from"] = client.actor;
		string relayed = message.ToJsonString();
		if (keep) client.room.cache.Add((client.actor, relayed));
		foreach (Client other in client.room.players)
			if (other != client) Write(other, relayed);
	}

	static void Merge(JsonObject target, JsonObject changes)
	{
		if (changes == null) return;
		foreach (var pair in changes) {
			if (pair.Value == null) target.Remove(pair.Key);
			else target[pair.Key] = pair.Value.DeepClone();
		}
	}

	// The lobby lists the visible rooms that can be joined, each with the properties shown in the lobby.
	static JsonObject RoomList()
	{
		JsonArray list = new JsonArray();
		foreach (Room room in rooms) {
			if (!room.visible || !room.open || room.Full) continue;
			JsonObject shown = new JsonObject();
			foreach (string key in room.lobbyKeys)
				if (room.properties.ContainsKey(key)) shown[key] = room.properties[key].DeepClone();
			list.Add(new JsonObject { ["name"] = room.name, ["maxPlayers"] = room.maxPlayers, ["properties"] = shown });
		}
		return new JsonObject { ["op"] = "rooms", ["rooms"] = list, ["playersInRooms"] = rooms.Sum(r => r.players.Count) };
	}

	static void ListRooms()
	{
		JsonObject list = null;
		foreach (Client client in clients) {
			if (!client.inLobby || client.room != null) continue;
			Send(client, list ?? (list = RoomList()));
		}
	}

	static void Send(Client client, JsonObject message)
	{
		Write(client, message.ToJsonString());
	}

	static void Write(Client client, string line)
	{
		try {
			client.writer.WriteLine(line);
		} catch (Exception e) when (e is IOException || e is ObjectDisposedException) {
			// The client's reader notices the lost connection and lets it leave.
		}
	}
}
