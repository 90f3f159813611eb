/*
 * Networked view of a card that glides toward a stack of target poses. states acts as a stack
 * whose last entry is the current state. Update eases localPosition and localRotation toward that
 * state's targets, and pushing a state with GetState or popping one with RemoveState moves and
 * reparents the card. LoadCard, sent as an RPC, waits for shared content, clones the named Card
 * asset, runs the OnLoadCard hook and then picks the back material. Pointer input decides whether
 * the card may be examined or dragged, and the RPCs let every client apply the same pose, parent
 * and visibility.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System.Linq;
using System;
using Photon.Pun;

public class CardDisplay : Photon.Pun.MonoBehaviourPun, Photon.Pun.IPunInstantiateMagicCallback, IClickable
{    
    public GameObject border;
    public TextMeshPro notification;
    public Player owner;

    public List<Card> cards = new List<Card>();
    private Hand _inHand;
    [HideInInspector]
    public Hand wasInHand;
    private DeckDisplay _inDeck;
    [HideInInspector]
    public Stack inStack;
    public Collider col;
    public Renderer back;
    public SelectionOutline outline;
    public TokenDisplay tokenDisplay;
    public ConditionalOptionsDisplay optionsDisplay;

    public List<CardState> states = new List<CardState>();
    private bool _faceUp = true;

    public Hand inHand
    {
        get
        {
            return _inHand;
        }
        set
        {
            _inHand = value;
            
            // Logs only when a view owned by another client is put into a hand.
            if(value != null && !photonView.IsMine)
            {
                print("Card " + name + " being added to hand of player id " + inHand.owner.photonView.ViewID + " " + Time.time);
            }
        }
    }
    public DeckDisplay inDeck
    {
        get
        {
            return _inDeck;
        }
        set
        {
            _inDeck = value;
        }
    }

    public System.Action onFinishedMoving;

    private void Start()
    {
        // Cards placed in the scene set themselves up and load the card named after their own
        // object, with no owner. Network-spawned cards initialize in OnPhotonInstantiate instead.
        if (photonView.IsSceneView)
        {
            Initialize();
            StartCoroutine(LoadCardAsync(name, -1));
        }
    }

    public void OnPhotonInstantiate(Photon.Pun.PhotonMessageInfo info)
    {
        Initialize();
    }

    protected virtual void Initialize()
    {
        // PrevWorld is created first so that CurrentWorld ends up last and becomes the current
        // state. Its targets start at the present pose, so the card does not move on spawn.
        GetState(CardState.Type.PrevWorld);
        CardState state = GetState(CardState.Type.CurrentWorld);
        state.targetPos = transform.localPosition;
        state.targetRot = transform.localRotation;
    }

    protected const float grabDistFromCamera = 2.0f;
    protected const float floatHeight = 1;
    protected const float moveSpeed = 10.0f;
    protected const float rotSpeed = 8f;
    protected const float moveThreshold = 0.1f;
    public const float sitHeight = 0.01f;

    private void Update()
    {
        // Lerping by moveSpeed * deltaTime closes a fixed share of the gap, about 16% per frame at
        // 60 fps. Unity's Vector3 comparison uses a small tolerance, so the card eventually counts
        // as arrived. A state must exist here; Initialize guarantees one.
        if(transform.localPosition != CurrentState.targetPos)
        {
            transform.localPosition = Vector3.Lerp(transform.localPosition, CurrentState.targetPos, moveSpeed * Time.deltaTime);
            
        }
        else
        {
            // Fires the arrival callback once, based on position alone, and then clears it.
            if (onFinishedMoving != null)
            {
                onFinishedMoving();
                onFinishedMoving = null;
            }
        }

        if (transform.localRotation != CurrentState.targetRot)
        {
            transform.localRotation = Quaternion.Slerp(transform.localRotation, CurrentState.targetRot, rotSpeed * Time.deltaTime);
        }
    }

    public void RemoveState(CardState.Type stateType)
    {
        // Removes only the first state of that type. If none matches, nothing is removed, but the
        // parent is still resynced.
        for (int i = 0; i < states.Count; i++)
        {
            if (states[i].type == stateType)
            {
                states.RemoveAt(i);
                break;
            }
        }     

        // Takes the parent of the new current state. For example, with [PrevWorld, CurrentWorld,
        // Hand], removing Hand returns the card to CurrentWorld's parent, and Update glides it to
        // that state's targets.
        if(CurrentState.parent != transform.parent)
        {
            transform.parent = CurrentState.parent;
        }
    }

    public void SetStateParent(CardState.Type type, Transform newParent)
    {
        // GetState appends a missing state, which makes it current, so naming an absent type here
        // reparents the card at once.
        CardState state = GetState(type);
        state.parent = newParent;

        // Other states keep their parent until RemoveState makes them current.
        if(state == CurrentState)
            transform.parent = newParent;
    }

    /// <summary>
    /// Returns the first state of the given type. If none exists, it creates one with default
    /// targets and no parent and appends it, which makes it the current state.
    /// </summary>
    public CardState GetState(CardState.Type typeToGet)
    {
        CardState result = null;

        foreach (CardState state in states)
        {
            if (state.type == typeToGet)
            {
                result = state;
                break;
            }
        }

        if (result == null)
        {
            result = new CardState();
            result.type = typeToGet;
            states.Add(result);
        }

        return result;
    }

    public CardState CurrentState
    {
        get
        {
            if (states.Count == 0)
                return null;
            else
                return states[states.Count - 1];
        }
    }

    /// <summary>
    /// The object name becomes the card name, which matches how scene cards load by name in Start.
    /// An ownerViewId of -1 means no owner.
    /// </summary>
    [PunRPC]
    public void LoadCard(string cardName, int ownerViewId)
    {
        name = cardName;

        StartCoroutine(LoadCardAsync(cardName, ownerViewId));
    }

    protected IEnumerator LoadCardAsync(string cardName, int ownerViewId)
    {
        // Waits frame by frame until the shared content exists.
        while (Persistent.data == null)
            yield return null;
        while (Persistent.data.content == null)
            yield return null;
        // Flagships add their bonuses by the scene's bonus list, which loads after the content.
        while (Scene.data.bonusList == null)
            yield return null;

        if (ownerViewId != -1)
        {
            owner = Photon.Pun.PhotonView.Find(ownerViewId).GetComponent<Player>();
        }
        
        if(!photonView.IsSceneView && owner == null)
        {
            print("No owner for player with id " + photonView.ViewID + " with player list " + Scene.data.players.Count + " long ");
        }

        var cardRequest = Persistent.data.content.LoadAssetAsync(cardName, typeof(Card));

        yield return cardRequest;

        // Cloning keeps per-card changes off the shared asset. The Card setter stores the clone in
        // slot 0.
        Card = Instantiate(cardRequest.asset) as Card;
        Card.InitializeInstance(owner);

        OnLoadCard();

        // Owned cards wear their owner's flagship back, so they wait until the player's flagship
        // is set. Scene cards and cards with no owner use the market back instead.
        if (owner != null)
        {
            while (owner.flagship == null)
                yield return null;
            back.material = ((FlagshipCard)owner.flagship.Card).back;
        }
        else
        {
            var matRequest = Persistent.data.content.LoadAssetAsync("Market Back", typeof(Material));
            yield return matRequest;

            back.material = matRequest.asset as Material;
        }        
    }

    protected virtual void OnLoadCard() { }

    #region Input

    public virtual void ClickDown(Vector2 screenPt, Vector3 pt) { }

    public virtual void ClickUp(Vector2 screenPt, Vector3 pt) { }

    public virtual void Scroll(Vector2 screenPt, Vector3 worldPt, Vector2 amount) { }

    public virtual void Click(Vector2 screenPt, Vector3 worldPt)
    {
        if (!CanExamine())
            return;

        // Deck cards ignore clicks during the cleanup phase. A card already open in the deck or
        // notification close-up is examined alone, a face-up deck opens as a whole, and a
        // face-down deck does nothing.
        if(inDeck)
        {            
            if (Scene.data.gameState.currentPhase is CleanupPhase)
            {
                return;
            }

            if (BeingExaminedInDeck)
            {
                Player.current.hand.cardCloseUp.ExamineCard(this);
            }
            else if(BeingExaminedAsNotification)
            {
                Player.current.hand.cardCloseUp.ExamineCard(this);
            }
            else if (inDeck.faceUp)
            {
                inDeck.ExamineDeck();
            }
        }
        else
        {
            Player.current.hand.cardCloseUp.ExamineCard(this);
        }
    }

    public virtual void Drag(Vector2 screenPt, Vector3 worldPt, GameObject overObj)
    {
        if (!CanDrag())
            return;

        // The base class only remembers the hovered object; subclasses add the drag behaviour.
        _prevOverObj = overObj;
    }

    protected bool CanDrag()
    {
        if (BeingExamined)
            return false;

        if (owner != Player.current)
            return false;

        // Matters only when Player.current is also null, since the comparison above would then
        // pass.
        if (owner == null)
            return false;

        // Deck cards move only while their deck allows drawing.
        if (inDeck && !inDeck.CanDraw())
            return false;

        return true;
    }

    public virtual void DragStart(Vector2 screenPt, Vector3 worldPt)
    {
        if (!CanStartDrag())
            return;

        // Every client removes the card from its deck, addressed by this view's ID.
        if(inDeck)
        {
            Debug.Log("Can draw from deck " + inDeck.name);
            inDeck.photonView.RPC("RemoveCardFromDeck", Photon.Pun.RpcTarget.All, photonView.ViewID);
        }

        // Saves the pose to return to in PrevWorld. It then sets CurrentWorld's target to the
        // card's world x and z, with y one floatHeight above the pointer's hit point.
        RememberPos();
        GetState(CardState.Type.CurrentWorld).targetPos = new Vector3(transform.position.x, worldPt.y + floatHeight, transform.position.z);

        Scene.data.cardsBeingDragged.Add(this);
    }

    protected bool CanStartDrag()
    {
        if (owner != Player.current)
            return false;

        if (owner == null)
            return false;

        if (BeingExamined)
            return false;

        // No new drag can start while the card is still travelling with a pending arrival
        // callback.
        if (onFinishedMoving != null)
            return false;

        if (inDeck && !inDeck.CanDraw())
            return false;

        return true;
    }

    protected bool CanExamine()
    {
        // Only cards in someone else's hand are blocked; cards outside any hand can always be
        // examined.
        if (inHand && inHand != Player.current.hand)
            return false;

        return true;
    }

    public virtual void DragEnd(Vector2 screenPt, Vector3 worldPt, GameObject releasingOver)
    {
        if (!CanEndDrag())
            return;

        Scene.data.cardsBeingDragged.Remove(this);
    }

    /// <summary>
    /// Uses the same gates as CanStartDrag, except that a pending arrival callback does not block
    /// ending the drag.
    /// </summary>
    protected bool CanEndDrag()
    {
        if (owner != Player.current)
            return false;

        if (owner == null)
            return false;

        if (BeingExamined)
            return false;

        if (inDeck && !inDeck.CanDraw())
            return false;

        return true;
    }

    #endregion

    public virtual void RememberPos()
    {
        // Stores the current local pose in PrevWorld; ResetPos relies on this to send the card
        // back.
        CardState state = GetState(CardState.Type.PrevWorld);
        state.targetPos = transform.localPosition;
        state.targetRot = transform.localRotation;
    }

    [PunRPC]
    public void SetStatePosAndRot(int stateType, Vector3 pos, Quaternion rot)
    {
        // -1 addresses the current state. Other values are cast to CardState.Type by enum order,
        // so 2 is Hand, and reordering the enum changes what clients mean. A missing type is
        // created and becomes current.
        CardState state = CurrentState;
        if (stateType > -1)
            state = GetState((CardState.Type)stateType);

        state.targetPos = pos;
        state.targetRot = rot;
    }

    public void SetPosition(Vector3 pos)
    {
        // Sets the target and snaps the transform at once, so there is no glide. With no states,
        // only the transform moves.
        if (CurrentState != null)
            CurrentState.targetPos = pos;

        transform.localPosition = pos;
    }

    [PunRPC]
    public void RPC_SetRotation(Quaternion rot)
    {
        SetRotation(rot);
    }

    public void SetRotation(Quaternion rot)
    {
        if (CurrentState != null)
            CurrentState.targetRot = rot;

        transform.localRotation = rot;
    }

    public virtual void ResetPos()
    {
        // Pops CurrentWorld so the state below it, usually the PrevWorld set by RememberPos, takes
        // over and the card glides back.
        RemoveState(CardState.Type.CurrentWorld);
    }

    [PunRPC]
    public void Show()
    {
        OnShow();
        
    }

    protected virtual void OnShow()
    {
        back.enabled = true;
        col.enabled = true;
        if (border)
            border.SetActive(true);
    }

    [PunRPC]
    public void Hide()
    {
        OnHide();
    }

    protected virtual void OnHide()
    {
        back.enabled = false;
        // Without its collider, a hidden card can't be clicked or dragged.
        col.enabled = false;
        if (border)
            border.SetActive(false);
    }

    [PunRPC]
    public void ParentTo(int viewId)
    {
        // -1 detaches the card to the scene root, and only the current state's parent changes.
        if(viewId == -1)
        {
            SetStateParent(CurrentState.type, null);
        }
        else
        {
            SetStateParent(CurrentState.type, Photon.Pun.PhotonView.Find(viewId).transform);
        }
    }

    public virtual void DisableShadow()
    {
        back.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
    }

    public virtual void EnableShadow()
    {
        back.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
    }

    public bool FaceUp
    {
        get { return _faceUp; }
        set
        {
            _faceUp = value;
        }
    }

    public float StackHeight
    {
        get
        {
            // One sitHeight plus one more per card beneath: index 2 in the stack gives 0.03, and a
            // card outside any stack gives 0.01.
            float result = sitHeight;

            if (inStack)
            {
                result += sitHeight * inStack.cards.IndexOf(this);
            }

            return result;
        }
    }

    public Quaternion IdealLocalRot
    {
        get
        {
            // Ownerless cards face the same way as the local player's cards, and face-down cards
            // flip 180 degrees about z.
            if (owner == null)
                return Player.current.transform.localRotation;

            if (!FaceUp)
            {
                return owner.transform.localRotation * Quaternion.Euler(0, 0, 180);
            }
            else
            {
                return owner.transform.localRotation;
            }
            
        }
    }

    public bool BeingDragged
    {
        get
        {
            return Scene.data.cardsBeingDragged.Contains(this);
        }
    }

    public bool BeingExamined
    {
        get
        {
            // Ownerless cards always report false, even when shown in a notification close-up.
            if (owner == null || owner.hand == null)
                return false;

            // Covers the owner's card close-up plus the local player's deck and notification
            // close-ups.
            return owner.hand.cardCloseUp.examiningCards.Contains(this) || BeingExaminedInDeck || BeingExaminedAsNotification;
        }
    }

    public bool BeingExaminedInDeck
    {
        get
        {
            if (owner == null || owner.hand == null)
                return false;

            if (!inDeck)
                return false;

            if (!Player.current)
                return false;

            if (!Player.current.hand)
                return false;

            return Player.current.hand.deckCloseUp.examiningCards.Contains(this);
        }
    }

    public bool BeingExaminedAsNotification
    {
        get
        {
            if (!Player.current)
                return false;

            if (!Player.current.hand)
                return false;

            return Player.current.hand.notificationCloseUp.examiningCards.Contains(this);
        }
    }

    public MarketColumn InMarketColumn { get { return Scene.data.market.GetCardColumnOwner(this); } }

    public Card Card
    {
        get
        {
            if (cards.Count > 0)
                return cards[0];
            else
                return null;
        }

        set
        {
            // Replaces slot 0, or adds the first entry; other entries are left untouched.
            if (cards.Count > 0)
                cards[0] = value;
            else
                cards.Add(value);
        }
    }

    public Phase Phase { get { return Scene.data.gameState.currentPhase; } }
    public Player TurnOwner { get { return Scene.data.gameState.turnOwner; } }

    private GameObject _prevOverObj;

    /// <summary>
    /// One target pose for the card. Update applies targetPos and targetRot as localPosition and
    /// localRotation, so they are relative to parent.
    /// </summary>
    public class CardState
    {
        public enum Type { CurrentWorld, PrevWorld, Hand, CardCloseUp, DeckCloseUp, InDeck, Market, NotificationCloseUp }
        public Type type;

        public Vector3 targetPos;
        public Quaternion targetRot;

        public Transform parent;

        public override string ToString()
        {
            return type.ToString();
        }
    }
}
