using UnityEngine;

public enum PlayerIndex
{
    Any,
    One,
    Two,
    Three
}

// Each value is the button's joystick number.
public enum CButton
{
    A,
    B,
    X,
    Y,
    LB,
    RB
}

public static class GamePad
{
    #region Methods
    public static bool GetButton(CButton _button, PlayerIndex _index = PlayerIndex.Any)
    {
        return Input.GetKey(_index == PlayerIndex.Any ? $"joystick button {(int)_button}" : $"joystick {(int)_index} button {(int)_button}");
    }

    // Raw axes: y is positive when the stick is pushed down.
    public static Vector2 GetLeftStick(PlayerIndex _index)
    {
        return new Vector2(Input.GetAxis($"joystick {(int)_index} x"), Input.GetAxis($"joystick {(int)_index} y"));
    }
    #endregion
}
