/*
 * Makes a light group blink in bursts. A ten-second System.Timers.Timer arms a flag and stops
 * itself, and Update then toggles lightsChildren at random gaps of 0.8 to 2 seconds. After the
 * sixth toggle, Update forces the lights on and restarts the timer.
 */
using UnityEngine;

public class LightFlicker : MonoBehaviour
{
    public GameObject lightsChildren;

    private System.Timers.Timer _flickerTimer;
    private bool _bFlickering;
    private float _lastFlicker;
    private int _currentFlickers;
    private float _delta;

    private int _maxFlickers = 5;

    private bool bFlicker = true;


    private void Start()
    {
        _flickerTimer = new System.Timers.Timer(10000);
        _flickerTimer.Elapsed += (sender, e) =>
        {
            if (bFlicker && !_bFlickering)
            {
                // The timer callback runs off the main thread, so it only sets the flag and leaves
                // the GameObject work to Update.
                _flickerTimer.Stop();
                _bFlickering = true;
            }
        };
        _flickerTimer.Start();
    }


    private void Update()
    {
        if (_bFlickering)
        {
            if(lightsChildren)
                if(_lastFlicker < Time.time - _delta)
                {
                    lightsChildren.SetActive(!lightsChildren.activeSelf);
                    _lastFlicker = Time.time;
                    _delta = Random.Range(0.8f, 2);
                    _currentFlickers++;
                }
        }

        if(_currentFlickers > _maxFlickers)
        {
            _currentFlickers = 0;
            _bFlickering = false;
            lightsChildren.SetActive(true);
            _flickerTimer.Start();
        }
    }
}
