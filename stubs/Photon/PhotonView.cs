// Stand-in for Photon PUN's PhotonView, MonoBehaviourPun and RPC types (calls run at once on the sender and
// reach the other clients of a stand-in server's room).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using UnityEngine;

namespace Photon.Pun
{
	public enum RpcTarget { All, AllBuffered }

	[AttributeUsage(AttributeTargets.Method)]
	public class PunRPC : Attribute
	{
	}

	public interface IPunInstantiateMagicCallback
	{
		void OnPhotonInstantiate(PhotonMessageInfo info);
	}

	// The game only receives it as a parameter.
	public struct PhotonMessageInfo
	{
	}

	public class MonoBehaviourPun : MonoBehaviour
	{
		[NonSerialized] private PhotonView _photonView;

		public PhotonView photonView
		{
			get
			{
				if (_photonView == null) _photonView = GetComponent<PhotonView>();
				return _photonView;
			}
		}
	}

	public class PhotonView : MonoBehaviour
	{
		private static readonly Dictionary<int, PhotonView> views = new Dictionary<int, PhotonView>();
		private static readonly Dictionary<int, int> lastIdInBlock = new Dictionary<int, int>();
		private static readonly Dictionary<(Type, string), MethodInfo[]> rpcMethods = new Dictionary<(Type, string), MethodInfo[]>();

		// Not serialized: a clone gets its own view ID.
		[NonSerialized] private int _viewId;
		[NonSerialized] private bool _sceneView;
		// The actor number of the client that instantiated the view; 0 for scene views.
		[NonSerialized] private int _owner;

		public int ViewID { get { return _viewId; } }
		public bool IsSceneView { get { return _sceneView; } }
		// Views this client instantiated are its own; scene views (and unassigned ones) belong to the master.
		public bool IsMine { get { return _owner != 0 ? _owner == PhotonNetwork.LocalPlayer.actorNumber : PhotonNetwork.IsMasterClient; } }

		public static PhotonView Find(int viewID)
		{
			PhotonView view;
			// A prefab's view woke before it was made an asset: it is no live view.
			return views.TryGetValue(viewID, out view) && view != null && !view.gameObject.isAsset ? view : null;
		}

		// A view that wakes outside PhotonNetwork.Instantiate is part of a scene being loaded.
		private void Awake()
		{
			if (_viewId != 0 || PhotonNetwork.instantiating) return;
			_sceneView = true;
			Register(NextFreeId(0));
		}

		internal void SetInstantiated(int actorNumber, int id)
		{
			_owner = actorNumber;
			_sceneView = false;
			Register(id);
		}

		// As Photon cleans up after a player who leaves: the objects it instantiated go.
		internal static void DestroyOwnedBy(int actorNumber)
		{
			foreach (PhotonView view in views.Values.ToArray())
				if (view != null && view._owner == actorNumber) Destroy(view.gameObject);
		}

		private void Register(int id)
		{
			_viewId = id;
			views[id] = this;
		}

		// Scene views take 1..999, views instantiated by actor N take N*1000+1..N*1000+999, skipping live ones.
		internal static void ResetState()
		{
			views.Clear();
			lastIdInBlock.Clear();
		}

		// Each scene numbers its views from 1, so that every client gives a scene's views the same IDs.
		internal static void SceneLoading()
		{
			lastIdInBlock.Remove(0);
		}

		internal static int NextFreeId(int block)
		{
			int last;
			lastIdInBlock.TryGetValue(block, out last);
			for (int i = 0; i < 999; i++) {
				last = last % 999 + 1;
				if (Find(block + last) == null) {
					lastIdInBlock[block] = last;
					return block + last;
				}
			}
			Debug.LogError("All view IDs of block " + block + " are taken.");
			return 0;
		}

		public void RPC(string methodName, RpcTarget target, params object[] parameters)
		{
			object[] args = parameters ?? new object[0];
			if (_viewId == 0) {
				Debug.LogError("RPC " + methodName + " on " + name + ", which has no view ID.");
				return;
			}
			if (!PhotonNetwork.InRoom)
				Debug.Log("RPC " + methodName + " outside a room: run here only.");

			// All and AllBuffered are sent to the other clients first, then run on the sender at once.
			PhotonNetwork.Send(new JsonObject {
				["op"] = "rpc", ["view"] = _viewId, ["method"] = methodName, ["buffered"] = target == RpcTarget.AllBuffered,
				["args"] = new JsonArray(args.Select(ServerLink.Encode).ToArray())
			});
			Execute(methodName, args);
		}

		internal void Execute(string methodName, object[] args)
		{
			bool found = false;
			foreach (MonoBehaviour component in GetComponents<MonoBehaviour>()) {
				if (component == null) continue;
				MethodInfo method = RpcMethods(component.GetType(), methodName).FirstOrDefault(m => Fits(m, args));
				if (method == null) continue;
				found = true;
				try {
					method.Invoke(component, args);
				} catch (TargetInvocationException e) {
					Debug.LogError("Exception in RPC " + methodName + " on " + name + ": " + e.InnerException);
				}
			}
			if (!found) {
				string types = string.Join(", ", args.Select(a => a == null ? "null" : a.GetType().Name));
				Debug.LogError("View " + _viewId + " has no RPC " + methodName + " for " + args.Length + " argument(s): " + types);
			}
		}

		private static MethodInfo[] RpcMethods(Type type, string methodName)
		{
			MethodInfo[] found;
			if (rpcMethods.TryGetValue((type, methodName), out found)) return found;
			// The game's RPC methods are all public.
			found = type.GetMethods(BindingFlags.Instance | BindingFlags.Public).Where(m => m.Name == methodName && m.IsDefined(typeof(PunRPC), false)).ToArray();
			rpcMethods[(type, methodName)] = found;
			return found;
		}

		private static bool Fits(MethodInfo method, object[] args)
		{
			ParameterInfo[] parameters = method.GetParameters();
			if (parameters.Length != args.Length) return false;
			for (int i = 0; i < args.Length; i++) {
				Type type = parameters[i].ParameterType;
				if (args[i] == null ? type.IsValueType && Nullable.GetUnderlyingType(type) == null : !type.IsInstanceOfType(args[i]))
					return false;
			}
			return true;
		}
	}
}
