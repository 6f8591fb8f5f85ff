// The host's part of the Unity engine: builds the objects each scene holds (as the Unity scenes would),
// fills their serialized fields, feeds pad input and shows an object's state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

/// <summary>
/// Holds the scene builders the engine calls by name on a load, the pad input a command feeds in,
/// and the state dump for show.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        // Each builder runs after the previous scene's objects are unloaded; a scene name with no
        // builder loads an empty scene.
        Engine.scenes["Menu"] = _BuildMenu;
        Engine.scenes["Gameplay"] = _BuildGameplay;
    }

    #region Input
    /// <summary>
    /// Writes the key GamePad.GetButton reads for that pad: "press 2 B" holds "joystick 2 button
    /// 1", as B's value is 1 and pad 2 is PlayerIndex.Two.
    /// </summary>
    public static void Button(int _pad, CButton _button, bool _down) => Input.SetKey($"joystick {_pad} button {(int)_button}", _down);

    /// <summary>
    /// Both axes stay set until changed; per GamePad a positive y is the stick pushed down, so
    /// "stick 1 0 -1" holds pad 1 up.
    /// </summary>
    public static void Stick(int _pad, float _x, float _y)
    {
        Input.SetAxis($"joystick {_pad} x", _x);
        Input.SetAxis($"joystick {_pad} y", _y);
    }
    #endregion

    #region Show
    // Every object of that name: its place, parent and active flag, then each public value of its components.
    public static string Show(string _name)
    {
        var _out = new StringBuilder();
        // GameObject.all includes inactive objects; a name that matches none gives an empty
        // string.
        foreach (GameObject _object in GameObject.all.Where((g) => g.name == _name))
        {
            _out.AppendLine($"{_name} at {_object.transform.position} parent {_Format(_object.transform.parent)} active {_object.activeSelf}");
            foreach (Component _component in _object.GetComponents<Component>())
            {
                // Public instance fields and properties, minus public delegate fields; members
                // declared on Object or Component itself, such as name, gameObject and tag, are
                // dropped, while Behaviour.enabled and Transform.position stay.
                var _members = _component.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance)
                    .Where((m) => m is PropertyInfo || m is FieldInfo _field && !typeof(Delegate).IsAssignableFrom(_field.FieldType)).Where((m) => m.DeclaringType.IsSubclassOf(typeof(Component)));
                foreach (MemberInfo _member in _members)
                {
                    object _value = _member is FieldInfo _field ? _field.GetValue(_component) : ((PropertyInfo)_member).GetValue(_component);
                    _out.AppendLine($"  {_component.GetType().Name}.{_member.Name} = {_Format(_value)}");
                }
            }
        }
        return _out.ToString();
    }

    /// <summary>
    /// Unity objects print by name, and strings stay whole though they are enumerable; other
    /// collections are formatted item by item, so a selector's panels print as [mimic_panel,
    /// slime_panel, sack_panel].
    /// </summary>
    private static string _Format(object _value)
    {
        if (_value is UnityEngine.Object _object) return _object.name;
        if (_value is IEnumerable _list && !(_value is string)) return "[" + string.Join(", ", _list.Cast<object>().Select(_Format)) + "]";
        return _value?.ToString() ?? "null";
    }
    #endregion

    #region Building
    /// <summary>
    /// Parent is set before position, so the position given is in world space; the listed
    /// components are made in the GameObject constructor, before either.
    /// </summary>
    private static GameObject _Make(string _name, Transform _parent, Vector3 _position, params Type[] _types)
    {
        var _object = new GameObject(_name, _types);
        _object.transform.parent = _parent;
        _object.transform.position = _position;
        return _object;
    }

    /// <summary>
    /// A RectTransform so later code can cast the child's transform; it starts at its parent's
    /// position.
    /// </summary>
    private static GameObject _Child(Transform _parent, string _name, bool _active)
    {
        GameObject _object = _Make(_name, _parent, _parent.position, typeof(RectTransform));
        _object.SetActive(_active);
        return _object;
    }

    // Fills serialized fields as Unity does from a scene, private ones of base types included.
    private static void _Set(Component _component, params (string field, object value)[] _values)
    {
        foreach (var _value in _values)
        {
            FieldInfo _field = null;
            // GetField on a derived type does not return a base type's private fields, so the walk
            // goes up the chain until a type declares the name; each name must exist somewhere on
            // that chain.
            for (Type _type = _component.GetType(); _field == null; _type = _type.BaseType)
            {
                _field = _type.GetField(_value.field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            }
            // The value must be assignable to the field's type: a boxed double would not go into a
            // float field, hence 10f and 3f below.
            _field.SetValue(_component, _value.value);
        }
    }

    /// <summary>
    /// A root object with a CanvasGroup at the given opacity: Title and Comic start shown (1),
    /// Controls and LaunchText hidden (0).
    /// </summary>
    private static CanvasGroup _Screen(string _name, float _alpha)
    {
        CanvasGroup _screen = _Make(_name, null, Vector3.zero, typeof(CanvasGroup)).GetComponent<CanvasGroup>();
        _screen.alpha = _alpha;
        return _screen;
    }

    // GameManager with its four screens; per pad a Character_Select with its places, panels, texts, prompts and locks.
    private static void _BuildMenu()
    {
        GameManager _manager = _Make("GameManager", null, Vector3.zero, typeof(GameManager)).GetComponent<GameManager>();
        _Set(_manager, ("_titleScreen", _Screen("Title", 1)), ("_comicScreen", _Screen("Comic", 1)), ("_controlsScreen", _Screen("Controls", 0)), ("_launchText", _Screen("LaunchText", 0)));

        // This order fixes each pad's panels: mimic at Top, slime at Centre, sack at Bottom.
        string[] _characters = { "mimic", "slime", "sack" };
        // One list per character, filled with that character's lock from every pad, so each ends
        // with three.
        var _locks = _characters.ToDictionary((c) => c, (c) => new List<GameObject>());
        var _selects = new List<Character_Select>();
        // Pad numbers 1 to 3 cast to PlayerIndex One to Three, matching the joystick numbers in
        // the input keys.
        for (int _pad = 1; _pad <= 3; _pad++)
        {
            // Selectors sit 10 apart in x: 10, 20 and 30.
            GameObject _select = _Make("Select" + _pad, null, new Vector3(_pad * 10, 0, 0), typeof(Character_Select));
            var _places = new[] { "Top", "Centre", "Bottom" }.Select((n) => (RectTransform)_Make(n + _pad, _select.transform, _select.transform.position, typeof(RectTransform)).transform).ToList();
            var _panels = new List<RectTransform>();
            var _ready = new List<GameObject>();
            var _prompts = new List<GameObject>();
            var _backs = new List<GameObject>();
            for (int _i = 0; _i < 3; _i++)
            {
                // Places get y 100, 0 and -100, and each panel starts on the place of the same
                // index.
                _places[_i].anchoredPosition = new Vector2(0, 100 - 100 * _i);
                RectTransform _panel = (RectTransform)_Child(_select.transform, _characters[_i] + "_panel", true).transform;
                _panel.anchoredPosition = _places[_i].anchoredPosition;
                _panels.Add(_panel);
                // Under each panel ready, back and lock start hidden, and the A prompt starts
                // shown.
                _ready.Add(_Child(_panel, "ready", false));
                _prompts.Add(_Child(_panel, "prompt", true));
                _backs.Add(_Child(_panel, "back", false));
                _locks[_characters[_i]].Add(_Child(_panel, "lock", false));
            }
            Character_Select _selector = _select.GetComponent<Character_Select>();
            _Set(_selector, ("_playerIndex", (PlayerIndex)_pad), ("_topPos", _places[0]), ("_centerPos", _places[1]), ("_bottomPos", _places[2]),
                ("_panels", _panels), ("_readyText", _ready), ("_AButtonImg", _prompts), ("_backTips", _backs));
            _selects.Add(_selector);
        }
        // Every selector gets the same three shared lists, so each sees the locks on all pads'
        // panels.
        _selects.ForEach((s) => _Set(s, ("_slimeLocks", _locks["slime"]), ("_mimicLocks", _locks["mimic"]), ("_sackLocks", _locks["sack"])));
    }

    // The three characters, four key items and a plain one, a locked door, a couch, an enemy and the camera.
    private static void _BuildGameplay()
    {
        // Bag has no components of its own; its four Image children go to the Bear in Head, Eyes,
        // Leg, Arm order.
        var _bag = _Make("Bag", null, Vector3.zero);
        var _bagImages = new[] { "Head", "Eyes", "Leg", "Arm" }.Select((n) => _Make("Bag" + n, _bag.transform, Vector3.zero, typeof(Image)).GetComponent<Image>()).ToList();
        Bear _bear = _MakeCharacter<Bear>(new Vector3(0, 0, 0), 5, 0.5f);
        // The Bear's own SphereCollider, radius 5, serves as its agro range as well as its body.
        _Set(_bear, ("_agro", _bear.GetComponent<SphereCollider>()), ("_bagCollection", _bagImages));
        // Mimic and Slime have radius 1 and sit 12 apart in x; the last argument is the ability
        // button speed multiplier, 1.5 for Mimic and 0.5 for the other two.
        Mimic _mimic = _MakeCharacter<Mimic>(new Vector3(12, 0, 0), 1, 1.5f);
        Slime _slime = _MakeCharacter<Slime>(new Vector3(24, 0, 0), 1, 0.5f);
        _Set(_slime, ("_eligibleAbilityObjectRenderer", _Make("SlimeEligible", _slime.transform, _slime.transform.position, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>()),
            ("_defaultEligibleAbilityObjectSprite", new Sprite("none")));

        // Key items lie 12 apart along negative x, while Box and Crate carry ItemSlot.None.
        _MakeItem("Arm", Item.ItemSlot.Arm, new Vector3(-12, 0, 0));
        _MakeItem("Leg", Item.ItemSlot.Leg, new Vector3(-24, 0, 0));
        _MakeItem("Eyes", Item.ItemSlot.Eyes, new Vector3(-36, 0, 0));
        _MakeItem("Head", Item.ItemSlot.Head, new Vector3(-48, 0, 0));
        _MakeItem("Box", Item.ItemSlot.None, new Vector3(0, -8, 0));
        _MakeItem("Crate", Item.ItemSlot.None, new Vector3(-8, -8, 0));

        GameObject _door = _Make("Door", null, new Vector3(36, 0, 0), typeof(Door), typeof(SphereCollider));
        _door.GetComponent<SphereCollider>().radius = 3;
        // Area 3 with a 2 by 10 box centred on the door: sampling any point with x from 35 to 37
        // and y from -5 to 5 fails for a mask without the bit 1 << 3 (8).
        NavMeshModifierVolume _volume = _Make("DoorVolume", _door.transform, _door.transform.position, typeof(NavMeshModifierVolume)).GetComponent<NavMeshModifierVolume>();
        _volume.area = 3;
        _volume.size = new Vector3(2, 10, 1);
        _Set(_door.GetComponent<Door>(), ("_renderer", _Make("DoorSprite", _door.transform, _door.transform.position, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>()));

        // Furniture with an obstacle and a radius 1 collider, 8 above the Slime's start.
        GameObject _couch = _Make("Couch", null, new Vector3(24, 8, 0), typeof(Furniture), typeof(SpriteRenderer), typeof(NavMeshObstacle), typeof(SphereCollider));
        _couch.GetComponent<SpriteRenderer>().sprite = new Sprite("couch");
        _couch.GetComponent<SphereCollider>().radius = 1;
        _Set(_couch.GetComponent<Furniture>(), ("_notificationRenderer", _Notice(_couch)));

        // Tagged Enemy; its agent moves at speed 2, below the agent default of 3.5.
        GameObject _enemy = _Make("Enemy", null, new Vector3(48, 0, 0), typeof(Killer), typeof(NavMeshAgent), typeof(SphereCollider));
        _enemy.tag = "Enemy";
        _enemy.GetComponent<NavMeshAgent>().speed = 2;
        _enemy.GetComponent<SphereCollider>().radius = 1;

        GameObject _camera = _Make("Camera", null, Vector3.zero, typeof(Camera), typeof(CameraMove));
        _camera.GetComponent<Camera>().orthographicSize = 15;
        // The camera gets Bear, Mimic and Slime in that order.
        _Set(_camera.GetComponent<CameraMove>(), ("_cam", _camera.GetComponent<Camera>()), ("_characters", new List<Character> { _bear, _mimic, _slime }), ("_movePosY", 10f));
    }

    // Tagged by its name; pickup A, drop B, ability X; a sprite, a reviver, a carrying point and a radial progress.
    private static T _MakeCharacter<T>(Vector3 _position, float _radius, float _abilitySpeed) where T : Character
    {
        // The type name is the object's name and its tag, e.g. Bear, and prefixes the names of its
        // children.
        string _name = typeof(T).Name;
        GameObject _object = _Make(_name, null, _position, typeof(T), typeof(NavMeshAgent), typeof(SpriteDepthUpdater), typeof(SphereCollider));
        _object.tag = _name;
        _object.GetComponent<SphereCollider>().radius = _radius;
        // The sprite and the Reviver, which has its own collider, are children, because Reviver
        // reads the Character from its parent in Awake.
        _Make(_name + "Sprite", _object.transform, _position, typeof(SpriteRenderer), typeof(Animator));
        _Make(_name + "Reviver", _object.transform, _position, typeof(Reviver), typeof(SphereCollider));
        T _character = _object.GetComponent<T>();
        // Every character gets _abilityMaxDuration 3 and a carrying point 1 above its start.
        _Set(_character, ("_pickupButton", CButton.A), ("_dropButton", CButton.B), ("_abilityButton", CButton.X), ("_abilityMaxDuration", 3f),
            ("_abilityButtonSpeedMultiplier", _abilitySpeed), ("_carryingPoint", _Make(_name + "Carry", _object.transform, _position + new Vector3(0, 1, 0)).transform),
            ("_radialProgress", _Make(_name + "Radial", _object.transform, _position, typeof(Image)).GetComponent<Image>()));
        return _character;
    }

    private static void _MakeItem(string _name, Item.ItemSlot _slot, Vector3 _position)
    {
        // Each item gets a collider, an obstacle, a hidden notice and a sprite child named after
        // it, e.g. ArmSprite.
        GameObject _item = _Make(_name, null, _position, typeof(Item), typeof(SphereCollider), typeof(NavMeshObstacle));
        _Set(_item.GetComponent<Item>(), ("_slot", _slot), ("_notificationRenderer", _Notice(_item)),
            ("_renderer", _Make(_name + "Sprite", _item.transform, _position, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>()));
    }

    // A "can interact" sign, hidden at the start.
    private static SpriteRenderer _Notice(GameObject _owner)
    {
        SpriteRenderer _notice = _Make(_owner.name + "Notice", _owner.transform, _owner.transform.position, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        // Alpha 0 keeps it invisible while its colour channels stay white.
        _notice.color = new Color(1, 1, 1, 0);
        return _notice;
    }
    #endregion
}
