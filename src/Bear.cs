/*
 * Specialises the shared character for a player who hides and collects four key items into a bag.
 * Each collected key is one flag in _keyItems, and colors turns those flags into bag tints; the
 * same tints decide which key may be picked up or dropped next. The ability makes the sprite
 * translucent and the character unkillable after a delay, shrinks the _agro sphere while held, and
 * restores all of this after release. Collecting all four keys loads the win scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class Bear : Character
{
    #region Components
    [Header("Bear Configurations")]
    [SerializeField]
    private float _stealthDuration = 0.5f;

    private SpriteRenderer _renderer;

    [SerializeField]
    private SphereCollider _agro;

    [SerializeField]
    private List<Image> _bagCollection;
    #endregion

    #region Fields
    /// <summary>
    /// One flag per key slot, all false at start; an item's slot value minus one indexes it.
    /// </summary>
    private List<bool> _keyItems = new List<bool>(new bool[4]);
    #endregion

    #region Properties
    public static Bear instance { get; private set; }

    public List<bool> keyItems => _keyItems;

    /// <summary>
    /// A slot before any collected one is translucent black, a collected slot is white, and an
    /// uncollected slot after a collected one is red. Example: flags [false, true, false, true]
    /// give [translucent, white, red, white].
    /// </summary>
    public List<Color> colors
    {
        get
        {
            List<Color> _colors = new List<Color>();
            bool _foundItem = false;
            _keyItems.ForEach((i) =>
            {
                _foundItem |= i;
                _colors.Add(_foundItem ? (i ? Color.white : Color.red) : new Color(0, 0, 0, 0.5f));
            });
            return _colors;
        }
    }

    public bool hasAllItems => !_keyItems.Exists((k) => !k);
    #endregion

    #region Overrides
    protected override void _OnAwake()
    {
        instance = this;
        _renderer = GetComponentInChildren<SpriteRenderer>();
        _UpdateKeyItemLabels();
    }

    protected override void _PressAbilityButton()
    {
        new Utility.Timer(_stealthDuration, "", true).OnComplete = (Utility.Timer _tmr) =>
        {
            _renderer.color = new Color(0, 0, 0, 0.5f);
            isKillable = false;
        };
    }

    protected override void _HoldAbilityButton()
    {
        // Eases the radius a fraction of the way toward 1 on each step the button stays held.
        _agro.radius = Mathf.Lerp(_agro.radius, 1f, Time.deltaTime * 2f);
    }

    protected override void _ReleaseAbilityButton()
    {
        new Utility.Timer(_stealthDuration, "", true).OnComplete = (Utility.Timer _tmr) =>
        {
            new Utility.Tweener(0, _agro.radius, 5f, 1f, "", true).OnTick = (Utility.Tweener _twn) => { _agro.radius = _twn.value; };

            _renderer.color = Color.white;
            isKillable = true;
        };
    }

    /// <summary>
    /// A plain item needs empty hands; a key item is refused only when its tint is red. Example:
    /// with only the second slot filled, the first key can still be taken, but the third and fourth
    /// are red and refused.
    /// </summary>
    protected override bool _CanPickUpItem(Item _item) => _item != null && (_item.slot == Item.ItemSlot.None && heldItem == null || (_item.slot != Item.ItemSlot.None && colors[(int)_item.slot - 1] != Color.red));

    /// <summary>
    /// A key item drops only when its tint is white. With nothing held and at least one key
    /// collected, the drop is allowed only when the item in reach can't be picked up.
    /// </summary>
    protected override bool _CanDropItem(Item _item) => _item != null && (_item.slot == Item.ItemSlot.None || (_item.slot != Item.ItemSlot.None && colors[(int)_item.slot - 1] == Color.white)) || (_item == null && _keyItems.Exists((i) => i) ? !_CanPickUpItem(availableItem) : false);

    protected override void _PickUpItem()
    {
        if (availableItem.slot == Item.ItemSlot.None)
        {
            heldItem = availableItem;
            heldItem.GetComponentInChildren<UnityEngine.AI.NavMeshObstacle>().enabled = false;
            heldItem.GetComponentInChildren<Collider>().enabled = false;
            _PickUpAnimation(heldItem);
            OnItemPickedUp?.Invoke(heldItem);
            return;
        }

        availableItem.isTaken = true;
        anim.SetTrigger("Eat");
        _PickUpAnimation(availableItem, transform);
        // The slot is marked before the bag refresh, so the tints and the win check below both see
        // the new key.
        _keyItems[(int)availableItem.slot - 1] = true;

        SpriteRenderer _notification = availableItem.notificationRenderer;
        new Utility.Tweener(0, 1f, 0, 0.5f, "", true).OnTick = (Utility.Tweener _twn) => { _notification.color = new Color(1, 1, 1, _twn.value); };

        _UpdateKeyItemLabels();
        OnItemPickedUp?.Invoke(availableItem);
        availableItem = null;

        if (hasAllItems) SceneManager.LoadScene("WinGame");
    }

    protected override void _DropItem()
    {
        if (heldItem != null)
        {
            _DropAnimation(heldItem);
            heldItem.GetComponentInChildren<UnityEngine.AI.NavMeshObstacle>().enabled = true;
            heldItem.GetComponentInChildren<Collider>().enabled = true;

            OnItemDropped?.Invoke(heldItem);
            heldItem = null;
            return;
        }

        // With empty hands, gives back the lowest-indexed collected key, found in Item.keys by
        // matching slot value index plus one.
        Item _droppedItem = Item.keys.Find((i) => i.slot == (Item.ItemSlot)(_keyItems.IndexOf(true) + 1));
        _droppedItem.isTaken = false;
        _DropAnimation(_droppedItem);

        _keyItems[_keyItems.IndexOf(true)] = false;
        _UpdateKeyItemLabels();
        OnItemDropped?.Invoke(null);
    }
    #endregion

    #region Methods
    private void _UpdateKeyItemLabels()
    {
        for (int _i = 0; _i < 4; _i++)
        {
            _bagCollection[_i].color = colors[_i];
        }
    }

    private bool _CheckForKeyItem(Item _item, bool _value) => _item.slot != Item.ItemSlot.None;
    #endregion
}
