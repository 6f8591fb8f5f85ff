// The host's part of the Unity engine: builds the objects each scene holds (as the Unity scenes would),
// fills their serialized fields, feeds pad input and shows an object's state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

public static class Scenes
{
    public static void Register()
    {
        Engine.scenes["Menu"] = _BuildMenu;
    }

    #region Input
    public static void Button(int _pad, CButton _button, bool _down) => Input.SetKey($"joystick {_pad} button {(int)_button}", _down);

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
        foreach (GameObject _object in GameObject.all.Where((g) => g.name == _name))
        {
            _out.AppendLine($"{_name} at {_object.transform.position} parent {_Format(_object.transform.parent)} active {_object.activeSelf}");
            foreach (Component _component in _object.GetComponents<Component>())
            {
                var _members = _component.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance)
                    .Where((m) => m is FieldInfo || m is PropertyInfo).Where((m) => m.DeclaringType.IsSubclassOf(typeof(Component)));
                foreach (MemberInfo _member in _members)
                {
                    object _value = _member is FieldInfo _field ? _field.GetValue(_component) : ((PropertyInfo)_member).GetValue(_component);
                    if (!(_value is Delegate)) _out.AppendLine($"  {_component.GetType().Name}.{_member.Name} = {_Format(_value)}");
                }
            }
        }
        return _out.ToString();
    }

    private static string _Format(object _value)
    {
        if (_value is UnityEngine.Object _object) return _object.name;
        if (_value is IEnumerable _list && !(_value is string)) return "[" + string.Join(", ", _list.Cast<object>().Select(_Format)) + "]";
        return _value?.ToString() ?? "null";
    }
    #endregion

    #region Building
    private static GameObject _Make(string _name, Transform _parent, Vector3 _position, params Type[] _types)
    {
        var _object = new GameObject(_name, _types);
        _object.transform.parent = _parent;
        _object.transform.position = _position;
        return _object;
    }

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
            Type _type = _component.GetType();
            while (_type.GetField(_value.field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public) == null) _type = _type.BaseType;
            _type.GetField(_value.field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(_component, _value.value);
        }
    }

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

        string[] _characters = { "mimic", "slime", "sack" };
        var _locks = _characters.ToDictionary((c) => c, (c) => new List<GameObject>());
        var _selects = new List<Character_Select>();
        for (int _pad = 1; _pad <= 3; _pad++)
        {
            GameObject _select = _Make("Select" + _pad, null, new Vector3(_pad * 10, 0, 0), typeof(Character_Select));
            var _places = new[] { "Top", "Centre", "Bottom" }.Select((n) => (RectTransform)_Make(n + _pad, _select.transform, _select.transform.position, typeof(RectTransform)).transform).ToList();
            var _panels = new List<RectTransform>();
            var _ready = new List<GameObject>();
            var _prompts = new List<GameObject>();
            var _backs = new List<GameObject>();
            for (int _i = 0; _i < 3; _i++)
            {
                _places[_i].anchoredPosition = new Vector2(0, 100 - 100 * _i);
                RectTransform _panel = (RectTransform)_Child(_select.transform, _characters[_i] + "_panel", true).transform;
                _panel.anchoredPosition = _places[_i].anchoredPosition;
                _panels.Add(_panel);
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
        _selects.ForEach((s) => _Set(s, ("_slimeLocks", _locks["slime"]), ("_mimicLocks", _locks["mimic"]), ("_sackLocks", _locks["sack"])));
    }
    #endregion
}
