/*
 * Runs a countdown or count-up timer driven by frame delta time and writes minutes, seconds and
 * hundredths to UI texts. Init resets elapsed and remaining time and picks a display format from
 * which text fields are assigned. Play and Stop gate the per-frame update. With StartOnEnable set,
 * enabling the object resets and starts the timer and disabling it stops the timer. A countdown
 * stops at zero and raises IsFinish.
 */
using UnityEngine;

public class CounterTime : MonoBehaviour 
{
    [SerializeField]
    private UnityEngine.UI.Text MinuteText;
    [SerializeField]
    private UnityEngine.UI.Text SecondText;
    [SerializeField]
    private UnityEngine.UI.Text MilliSecondText;

    [Header("Time in Second")]
    public int TimeLimit;
    public bool StartOnEnable;

    private float _TimeElapsed;
    private float _TimeRemaining;
    private int _FormatTime;

    private bool _IsPlay;
    private bool _IsFinish;

    public bool IsPlay
    {
        get
        {
            return _IsPlay;
        }
    }

    public bool IsFinish
    {
        get
        {
            return _IsFinish;
        }
    }

    public bool IsCountDown =  true;

    void OnEnable()
    {
        if(StartOnEnable)
        {
            Init();
            Play();
        }
    }

    void OnDisable()
    {
        if(StartOnEnable)
        {
            Stop();
        }
    }

    public void Init()
    {
        _TimeElapsed = 0;
        _TimeRemaining = TimeLimit;
        _IsFinish = false;
        CheckFormatTime();
        UpdateTime();
    }

    void CheckFormatTime()
    {
        // Format 2 overrides 1 whenever MinuteText is assigned, and UpdateTime writes text only at
        // format 2, so without MinuteText nothing is displayed.
        _FormatTime = 0;
        if (SecondText) _FormatTime = 1;
        if (MinuteText) _FormatTime = 2;
    }

    void Update()
    {
        if(_IsPlay && !_IsFinish)
        {
            _TimeElapsed += Time.deltaTime;
            if (IsCountDown)
            {
                // Remaining time is recomputed from elapsed time each frame rather than
                // decremented, e.g. a TimeLimit of 60 with 12.5 elapsed gives 47.5.
                _TimeRemaining = TimeLimit - _TimeElapsed;
                if (_TimeRemaining <= 0)
                {
                    _IsFinish = true;
                    Stop();
                    // Clamped after the finish check so the last display reads 00:00 instead of a
                    // negative value.
                    _TimeRemaining = 0;
                }
            }
            UpdateTime();
        }
    }

    void UpdateTime()
    {
        float time;

        // type of time
        if (IsCountDown)
        {
            time = _TimeRemaining;
        }
        else
        {
            time = _TimeElapsed;
        }

        // full format
        int minutes = Mathf.FloorToInt(time / 60F);
        int seconds = Mathf.FloorToInt(time % 60F);
        // Under one second the hundredths are time * 100; otherwise time % floor(time) is the
        // fractional part, e.g. 47.53 % 47 = 0.53, shown as 53.
        int millisecond = ((int)time == 0 ? (int)(time * 100) : (int)((time % Mathf.FloorToInt(time)) * 100));

        if (_FormatTime == 2)
        {
            MinuteText.text = minutes.ToString("00");
            SecondText.text = seconds.ToString("00");
            if (MilliSecondText) MilliSecondText.text = millisecond.ToString("00");
        }
    }

    public  void Stop ()
    {
        _IsPlay = false;
    }

    public void Play()
    {
        _IsPlay = true;
    }
}
