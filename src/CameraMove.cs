/*
 * Widens the orthographic camera as tracked characters move past _movePosY from y = 0, scaling its
 * size between _sizeMin and _sizeMax.
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraMove : MonoBehaviour
{
    [Header("Camera Configurations")]
    [SerializeField]
    private float _movePosY = 300;

    [SerializeField]
    private float _sizeMin = 15, _sizeMax = 18;

    [SerializeField]
    private Camera _cam;

    [SerializeField]
    private List<Character> _characters;

    private void Awake()
    {
        
    }

    private void FixedUpdate()
    {
        List<Character> _aboveBound = _characters.FindAll((c) => Mathf.Abs(c.transform.position.y) > _movePosY);
        if (_aboveBound.Count > 0)
        {
            float _biggestY = 0;
            _aboveBound.ForEach((c) => { _biggestY = _biggestY > Mathf.Abs(c.transform.position.y) ? _biggestY : Mathf.Abs(c.transform.position.y); });
            // Example: _movePosY 300 and farthest |y| 450 give an excess of 150, t = 0.5, and size
            // 16.5 for a 15–18 range. Lerp clamps t, and the size is left unchanged when nobody is
            // past the bound.
            float _posY = (_biggestY > _movePosY ? _biggestY - _movePosY : 0);
            _cam.orthographicSize = Mathf.Lerp(_sizeMin, _sizeMax, _posY / _movePosY);
        }
    }
}
