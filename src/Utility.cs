/*
 * Timers add themselves to a shared static list when made and advance only when Timer.Step is
 * called; a timer leaves the list and fires OnComplete on the first step at or after its duration,
 * measured from construction in game or unscaled time. Tweener is a Timer lasting delay plus tween
 * duration that recomputes progress and value and raises OnTick on each step. V3SmoothStep eases
 * between two vectors.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Utility
{
    #region Timer
    public class Timer
    {
        public delegate void TimerEvent(Timer _timer);
        public TimerEvent OnComplete;

        private static List<Timer> _running = new List<Timer>();
        private static int _stepFrame = -1;

        private float _duration;
        private float _start;
        private bool _unscaled;

        public string name { get; private set; }

        public Timer(float _duration, string _name = "", bool _unscaled = false)
        {
            this._duration = _duration;
            this._unscaled = _unscaled;
            name = _name;
            _start = _Now();
            _running.Add(this);
        }

        // Advances every running timer from the clock; further calls in the same frame change nothing.
        public static void Step()
        {
            if (_stepFrame == Time.frameCount) return;
            _stepFrame = Time.frameCount;
            // Steps a copy, so timers that finish and leave the list, or are made by a callback,
            // do not disturb the loop; new ones are first stepped on a later frame.
            foreach (Timer _timer in _running.ToArray())
            {
                _timer._Step();
            }
        }

        protected virtual void _OnStep(float _elapsed) { }

        private float _Now() => _unscaled ? Time.unscaledTime : Time.time;

        private void _Step()
        {
            float _elapsed = _Now() - _start;
            _OnStep(_elapsed);
            if (_elapsed >= _duration)
            {
                // Leaves the list before OnComplete, so a callback may start a new timer; a zero
                // duration completes on the first step.
                _running.Remove(this);
                OnComplete?.Invoke(this);
            }
        }
    }
    #endregion

    #region Tweener
    public class Tweener : Timer
    {
        public delegate void TweenerEvent(Tweener _tweener);
        public TweenerEvent OnTick;

        private float _delay, _from, _to, _tweenDuration;

        public float value { get; private set; }
        public float progress { get; private set; }

        public Tweener(float _delay, float _from, float _to, float _duration, string _name = "", bool _unscaled = false)
            : base(_delay + _duration, _name, _unscaled)
        {
            this._delay = _delay;
            this._from = _from;
            this._to = _to;
            _tweenDuration = _duration;
            value = _from;
        }

        protected override void _OnStep(float _elapsed)
        {
            // Before the delay progress is 0, and at the end exactly 1: delay 1 and duration 2 at
            // elapsed 2 give (2 - 1) / 2 = 0.5.
            progress = _elapsed >= _delay + _tweenDuration ? 1 : Mathf.Clamp01((_elapsed - _delay) / _tweenDuration);
            value = Mathf.Lerp(_from, _to, progress);
            OnTick?.Invoke(this);
        }
    }
    #endregion

    #region Methods
    public static Vector3 V3SmoothStep(Vector3 _from, Vector3 _to, float _t)
    {
        float _s = Mathf.Clamp01(_t);
        // Smoothstep weight 3s² - 2s³ from the clamped t: t 0.5 gives 0.5 and t 0.25 gives
        // 0.15625.
        return _from + (_to - _from) * (_s * _s * (3 - 2 * _s));
    }
    #endregion
}
