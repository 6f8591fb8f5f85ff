/*
 * Pickup item that announces itself to nearby characters. Entering its trigger offers it as the
 * character's availableItem and fades in a notification, and leaving withdraws the offer and fades
 * the notification out. Items with a slot other than None are registered in the static keys list
 * for as long as they exist. Awake records the home position, parent, scales and alpha that other
 * code can read to restore the item.
 */
using System.Collections.Generic;
using UnityEngine;
using static Utility;

public class Item : MonoBehaviour
{
    #region Public Static

    /// <summary>
    /// Shared by every Item. It is filled in Awake and emptied in OnDestroy, so it lists only
    /// existing items that have a slot.
    /// </summary>
    public static List<Item> keys = new List<Item>();

    #endregion

    #region Internal Datatypes

    public enum ItemSlot
    {
        None,
        Head,
        Eyes,
        Leg,
        Arm
    }

    #endregion

    #region Serialized Fields

    [HeaderAttribute("Item Configurations")]
    [SerializeField] private ItemSlot _slot;
    [SerializeField] private SpriteRenderer _renderer;
    [SerializeField] [Range(0, 2)] private float _fadeInDuration = 0.5f;
    [SerializeField] [Range(0, 2)] private float _fadeOutDuration = 0.5f;
    [SerializeField] private SpriteRenderer _notificationRenderer;

    #endregion

    #region Private Fields

    private Transform _startParent;
    private Vector3 _homePosition;

    #endregion

    #region Public Properties

    public ItemSlot slot { get { return _slot; } }
    public SpriteRenderer renderer { get { return _renderer; } }
    public SpriteRenderer notificationRenderer { get { return _notificationRenderer; } }
    public Vector3 homePosition { get { return _homePosition; } }
    public Transform startParent { get { return _startParent; } }
    public Vector3 startScale { get; set; }
    public Vector3 rendererStartScale { get; set; }
    public float startAlpha { get; set; }
    public bool isHeld { get; set; }
    public bool isTaken { get; set; } // other player character is holding

    #endregion

    #region Unity Messages

    private void Awake()
    {
        _startParent = transform.parent;
        // Slotless items use their own position as home, and slotted items use their renderer's
        // position. Awake reads _renderer for every item, so it must be set in the inspector.
        _homePosition = _slot == ItemSlot.None ? transform.position : renderer.transform.position;
        startScale = transform.localScale;
        rendererStartScale = renderer.transform.localScale;
        startAlpha = renderer.color.a;

        if (_slot != ItemSlot.None)
            keys.Add(this);
    }

    private void OnDestroy()
    {
        keys.Remove(this);
    }

    private void OnTriggerEnter(Collider other)
    {
        switch (other.tag)
        {
            case "Slime":

                // show notification that item can be picked up
                if (!isHeld && !isTaken)
                {
                    Character _character = other.GetComponent<Character>();
                    // A character keeps the first item it entered, and a second item in range
                    // takes over only after the first has been left.
                    _character.availableItem = _character.availableItem ?? this;

                    // show UI notification that this object is moveable (fade in)
                    if (_character.availableItem == this)
                    {
                        // The fade runs only when this item is the character's offer, so each
                        // character lights up one notification at a time.
                        Tweener _fader = new Tweener(0, 0, 1, _fadeInDuration);
                        _fader.OnTick = (_twn) => { _notificationRenderer.color = new Color(1, 1, 1, _twn.value); };
                    }
                }

                break;

            case "Mimic":
            case "Bear":
                // Mimics and bears get the same offer logic as slimes.
                if (!isHeld && !isTaken)
                {
                    Character _character = other.GetComponent<Character>();
                    _character.availableItem = _character.availableItem ?? this;
                    if (_character.availableItem == this && !isTaken)
                    {
                        Tweener _fader = new Tweener(0, 0, 1, _fadeInDuration);
                        _fader.OnTick = (_twn) => { _notificationRenderer.color = new Color(1, 1, 1, _twn.value); };
                    }
                }
                break;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        switch (other.tag)
        {
            case "Slime":
            case "Mimic":
            case "Bear":
                // Held items ignore exits, so the holder's offer stays in place while it carries
                // the item.
                if (!isHeld)
                {
                    Character _character = other.GetComponent<Character>();
                    if (_character.availableItem == this)
                    {
                        _character.availableItem = null;
                        // A taken item's notification is left as it is.
                        if (!isTaken)
                        {
                            Tweener _fader = new Tweener(0, 1, 0, _fadeOutDuration);
                            _fader.OnTick = (_twn) => { _notificationRenderer.color = new Color(1, 1, 1, _twn.value); };
                        }
                    }
                }
                break;
        }
    }

    #endregion
}
