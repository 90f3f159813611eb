using Photon.Pun;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using UnityEngine.SceneManagement;

public class Scene : MonoBehaviourPun
{
	public List<Player> players = new List<Player>();

	[HideInInspector] public List<CardDisplay> cardsBeingDragged = new List<CardDisplay>();

    public GameState gameState;
    public Camera mainCamera;
    public Canvas mainCanvas;
    public CameraMovement mainCamMovement;
    public Transform cameraPivot;

    public PhasePrompt phasePrompt;
    public ConditionalOptionsDisplay phaseOptionsDisplay;

    public Market market;
	public EffectsCoordinator cardEffects;
	public DescendToMarket marketDescent;

	public ChatLayout chat;
	public HistoryLayout history;
	public Tutorial tutorial;


	[HideInInspector] public FlagshipList flagshipList;
	[HideInInspector] public OptionsList optionsList;
	[HideInInspector] public BonusList bonusList;
	[HideInInspector] public DecisionMakerList decisionMakerList;
	[HideInInspector] public GameTypeList gameTypeList;
	public GameType gameType;

	/* Static property of the scene to be accessed by other objects any time. */
	public static Scene data;
	
	void Awake()
	{
		/* Create a public static singleton so other objects can access this one
		 * without much fuss. */
		Scene.data = this;

        /* Make sure we're hooked into the master server and a room. */
		print("Created scene singleton");

        if (PhotonNetwork.NetworkClientState == Photon.Realtime.ClientState.PeerCreated || PhotonNetwork.OfflineMode) {
			PhotonNetwork.OfflineMode = true;
			PhotonNetwork.JoinRandomRoom();
		}

		StartCoroutine(LoadBundleData());
	}

	IEnumerator LoadBundleData()
	{
		while (!Persistent.data) {
			yield return null;
		}

		while (!Persistent.data.content) {
			yield return null;
		}
		
		AssetBundleRequest flagshipRequest = Persistent.data.content.LoadAssetAsync("Flagship List", typeof(FlagshipList));
		yield return flagshipRequest;
		this.flagshipList = flagshipRequest.asset as FlagshipList;

		AssetBundleRequest phasesRequest = Persistent.data.content.LoadAssetAsync("Phase List", typeof(PhaseList));
		yield return phasesRequest;
		this.gameState.phaseList = phasesRequest.asset as PhaseList;

		AssetBundleRequest bonusRequest = Persistent.data.content.LoadAssetAsync("Bonus List", typeof(BonusList));
		yield return bonusRequest;
		this.bonusList = bonusRequest.asset as BonusList;

		if (PlayerPrefs.GetInt("tutorial", 0) == 1) {
			Debug.Log("Loading tutorial content");
			AssetBundleRequest tutRequest = Persistent.data.content.LoadAssetAsync("Tutorial", typeof(Tutorial));
			yield return tutRequest;
			this.tutorial = tutRequest.asset as Tutorial;
			if (this.tutorial) StartCoroutine(this.tutorial.Run());
		} else {
			Debug.Log("Not loading tutorial content");
		}

		AssetBundleRequest decisionMakerRequest = Persistent.data.content.LoadAssetAsync("Decision Maker List", typeof(DecisionMakerList));
		yield return decisionMakerRequest;
		this.decisionMakerList = decisionMakerRequest.asset as DecisionMakerList;

		AssetBundleRequest optionsRequest = Persistent.data.content.LoadAssetAsync("Options List", typeof(OptionsList));
		yield return optionsRequest;
		this.optionsList = optionsRequest.asset as OptionsList;
		optionsList.Initialize();

		AssetBundleRequest gameTypeRequest = Persistent.data.content.LoadAssetAsync("Game Type List", typeof(GameTypeList));
		yield return gameTypeRequest;
		gameTypeList = gameTypeRequest.asset as GameTypeList;

		int gType = 0;
		object prop = PhotonNetwork.CurrentRoom.CustomProperties["gType"];
		if (prop != null) {
			gType = (int)prop;
		}
		this.gameType = Instantiate<GameType>(this.gameTypeList.gameTypes[gType]);
		this.gameType.InitializeInstance();
	}

	float[] _playerRotations =  new float[]{
		0f,
		180f,
		90f,
		270f
	};

    void Start()
    {
		/* As the first thing this scene does, instantiate a player object for
		 * all clients in this room. After this, players will be responsible for
		 * continuing to instantiate other objects when appropriate.
		 * 
		 * Load players in an offset order based on the number of players in the room already. */

        Quaternion rotation = Quaternion.Euler(0, _playerRotations[this.players.Count], 0);


        GameObject playerObj = PhotonNetwork.Instantiate("Player", Vector3.zero, rotation, 0);
		Player player = playerObj.GetComponent<Player>();

        /* Rotate the 3D camera. */
        this.cameraPivot.rotation = rotation;

        /* If the local player is the master client (meaning they were the first in the room
		 * and are now the host), spawn in the AI players as well. */
        if (PhotonNetwork.IsMasterClient) {
			int botPlayers = PlayerPrefs.GetInt("tutorial", 0) == 1 ? 1 : PlayerPrefs.GetInt("botPlayers", 0);

			for (int i = 0; i < botPlayers; i++) {	
				PhotonNetwork.Instantiate("AIPlayer", Vector3.zero, rotation, 0);
			}
		}
	}

	public Player GetPlayerAfter(Player fromPlayer)
	{
		Debug.Log("Scene selecting player after " + fromPlayer.photonView.ViewID + " with order of " + fromPlayer.Order + "...");
		foreach (Player player in this.players) {
			if (player.Order == (fromPlayer.Order + 1) % this.players.Count) {
				Debug.Log("Selected player " + player.photonView.ViewID + " with order " + player.Order);
				return player;
			}
		}

		Debug.LogError("Could not select player... should never happen!");
		return null;
	}

	public Player GetNextCombatant(Player fromPlayer)
	{
		if (fromPlayer == gameState.attacker) {
			return gameState.defender;
		} else {
			return gameState.attacker;
		}
	}

    public Player GetPlayerByViewId(int id)
    {
        foreach (Player playa in players) {
            if (playa.photonView.ViewID == id) {
                return playa;
            }
        }

        return null;
    }

    public bool AllPlayersContainTurnArguments(string args)
    {
        foreach (Player playa in players) {
            if (playa.TurnArguments != args) {
                return false;
            }
        }

        return true;
    }

	public void ResetParticipants()
	{
		this.CurParticipants = this.CurParticipants;
	}

	public int GetBonusIndex(Bonus bonus)
	{
		for (int i = 0; i < this.bonusList.bonuses.Count; i++) {
			if (this.bonusList.bonuses[i].name == bonus.name) {
				return i;
			}
		}

		Debug.LogError("Could not find bonus with name " + bonus.name + " in bundled bonus list");
		return -1;
	}

	/* Sets the orders of all players (non-negotiable... 'order' is 'queue' LOL)
	 * such that the first player is the one indicated, and the rest of the
	 * players will follow in the order that they are in this.players. */
	public void SetPhaseOrderFromPlayer(Player firstPlayer)
	{
		int startIndex = data.players.IndexOf(firstPlayer);

		for (int i = 0; i < data.players.Count; i++) {
			int index = (i + startIndex) % data.players.Count;
			data.players[index].Order = i;
		}
	}

	public int CurParticipants
	{
		get
		{
			int part = 0;
			foreach (Photon.Realtime.Player player in PhotonNetwork.PlayerList) {
				if (player.CustomProperties["spectating"] == null) {
					part++;
				}
			}

			return part;
		}

		set
		{
			ExitGames.Client.Photon.Hashtable curPProp = new ExitGames.Client.Photon.Hashtable();
			curPProp.Add("curP", value.ToString());

			PhotonNetwork.CurrentRoom.SetCustomProperties(curPProp);
		}
	}

	public int MaxParticipants
	{
		get
		{
			int maxP = -1;
			int.TryParse((string)PhotonNetwork.CurrentRoom.CustomProperties["maxP"], out maxP);

			return maxP;
		}
	}

	public Player randomPlayer
	{
		get { return this.players[Random.Range(0, this.players.Count)]; }
	}

	public List<Player> humanPlayers
	{
		get
		{
			List<Player> human = new List<Player>();
			foreach (Player player in this.players) {
				if (!(player is AIPlayer)) {
					human.Add(player);
				}
			}

			return human;
		}
	}

	/* Tell Photon and Unity we're exiting the game. */
	public static void ExitGame()
	{
		PhotonNetwork.LeaveRoom();

		Persistent.data.content.Unload(true);
		Destroy(Persistent.data.gameObject);
		
		if (PhotonNetwork.OfflineMode) {
			PhotonNetwork.OfflineMode = false;
		}

		SceneManager.LoadScene(Persistent.menuScene);
	}
}
