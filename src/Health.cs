using Calberix.battle;
using System.Collections;
using UnityEngine;

/// <summary>
/// Character health component, requiring value object, observer value works the best through value object.
/// </summary>
public class Health : MonoBehaviour
{
    #region delegates
    /// <summary>
    /// Event for character object to remove from battle
    /// </summary>
    /// <param name="g"></param>
    public delegate void _OnDead(GameObject g);

    /// <summary>
    /// Event to trigger value object to increased
    /// </summary>
    /// <param name="percent"></param>
    public delegate void _OnIncreased(float percent);

    /// <summary>
    /// Event to trigger value object to reduced
    /// </summary>
    /// <param name="percent"></param>
    public delegate void _OnReduced(float percent);

    /// <summary>
    /// Revive the character
    /// </summary>
    /// <param name="g"></param>
    public delegate void _OnRevive(GameObject g);

    /// <summary>
    /// Event to trigger value object to 0
    /// </summary>
    public delegate void _OnZero();
    #endregion

    #region variables
    /// <summary>
    /// Name of value object, for GUI usage. If it is not GUI, it will ignore this variable.
    /// </summary>
    public string Name;

    /// <summary>
    /// Maximum value of value object
    /// </summary>
    [SerializeField]
    private float _MaximumValue;

    /// <summary>
    /// Current value of value object
    /// </summary>
    [SerializeField]
    private float _CurrentValue;

    [SerializeField]
    private bool _IsDead;

    /// <summary>
    /// Regeneration rate to recover value by ticking
    /// </summary>
    public float RegenerationRate;
    public float TickTime = 1f;
    private IEnumerator RegenerationEnumerator;

    /// <summary>
    /// Makes the character object ignore damage
    /// </summary>
    public bool Invincible;
    private Battler battler;
    #endregion

    #region delegate initiation
    public event _OnReduced OnReduced;
    public event _OnReduced OnIncreased;
    public event _OnZero OnZero;
    public event _OnZero OnValueChange;
    public event _OnDead OnDead;
    public event _OnRevive OnRevive;
    #endregion

    #region properties

    /// <summary>
    /// To get value from current value object
    /// </summary>
    public float Value
    {
        get { return _CurrentValue; }
    }

    /// <summary>
    /// To get value from maximum value object
    /// </summary>
    public float MaxValue
    {
        get { return _MaximumValue; }
    }

    /// <summary>
    /// Are the values object 0?
    /// </summary>
    public bool IsDead
    {
        get { return _IsDead; }
        set { _IsDead = value; }
    }
    #endregion

    #region public methods
    /// <summary>
    /// Not to be used by designers or programmers
    /// </summary>
    private void Start()
    {
        // Start clears the dead flag and keeps the maximum already set by AssignHealths.
        _IsDead = false;

        this.ChangeMaximumValue(_MaximumValue);

        battler = GetComponent<Battler>();
    }

    /// <summary>
    /// To change maximum value
    /// </summary>
    /// <param name="max"></param>
    public void ChangeMaximumValue(float max)
    {
        this._MaximumValue = max;
    }

    /// <summary>
    /// To change current value
    /// </summary>
    /// <param name="value"></param>
    public void ChangeCurrentValue(float value)
    {
        this._CurrentValue = value;
    }

    /// <summary>
    /// Increases health by certain percentage
    /// </summary>
    /// <param name="percentage"></param>
    /// <returns></returns>
    public int IncreaseByPercentage(float percentage)
    {
        // Rounded to whole points; for example 25 of a max of 250 gives 63 after rounding 62.5.
        int estIncrease = Mathf.RoundToInt(percentage / 100f * _MaximumValue);
        this.Increase(estIncrease);
        return estIncrease;
    }

    /// <summary>
    /// Iterator for health regeneration
    /// </summary>
    /// <returns></returns>
    private IEnumerator Regenerate()
    {
        // Ticks every TickTime seconds until Increase reaches max and stops the coroutine.
        while (true)
        {
            if (this.Value < this.MaxValue)
            {
                this.Increase(this.RegenerationRate);
            }
            yield return new WaitForSeconds(TickTime);
        }
    }

    /// <summary>
    /// Decrease the value of value object
    /// </summary>
    /// <param name="dec"></param>
    public void Decrease(float dec)
    {
        // Invincible skips both the decrease and all events.
        if (Invincible)
        {
            return;
        }
        this._CurrentValue -= dec;
        // Truncates before the test, so values below 1 such as 0.6 count as zero.
        if ((int)_CurrentValue <= 0)
        {
            _CurrentValue = 0;
            if (OnValueChange != null)
            {
                OnValueChange();
            }
            // Dead is set only when an OnZero handler exists; without one the value is 0 but
            // IsDead stays false.
            if (OnZero != null)
            {
                OnZero();
                _IsDead = true;
                if (OnDead != null)
                {
                    OnDead(this.gameObject);
                }
            }
        }
        else
        {
            if (OnReduced != null)
            {
                // Passes the lost fraction; for example 50 on a max of 200 gives 0.25.
                OnReduced(dec / _MaximumValue);
            }

            if (OnValueChange != null)
            {
                OnValueChange();
            }

            // Regeneration starts on the first nonlethal hit and runs until health is full.
            if (RegenerationRate > 0)
            {
                if (RegenerationEnumerator == null)
                {
                    RegenerationEnumerator = this.Regenerate();
                    StartCoroutine(RegenerationEnumerator);
                }
            }
        }
    }

    /// <summary>
    /// Add value for value object
    /// </summary>
    /// <param name="inc"></param>
    public void Increase(float inc)
    {
        // A dead object ignores healing; Revive clears the flag first.
        if (!_IsDead)
        {
            if (battler != null)
            {
                battler.HealthHitPopUp(true);
            }
            this._CurrentValue += inc;
            if (_CurrentValue >= _MaximumValue)
            {
                // Clamped to max, which also ends any running regeneration.
                _CurrentValue = _MaximumValue;

                if (RegenerationEnumerator != null)
                {
                    StopCoroutine(RegenerationEnumerator);
                    RegenerationEnumerator = null;
                }
            }
            
            if (OnIncreased != null)
            {
                OnIncreased(inc / _MaximumValue);
            }

            if (OnValueChange != null)
            {
                OnValueChange();
            }
            if (battler != null)
            {
                battler.HealthHitPopUp(false);
            }
        }
    }

    /// <summary>
    /// Revive the object and add certain amount of current value
    /// </summary>
    /// <param name="inc"></param>
    public bool Revive(float inc)
    {
        // Also revives when value is 0 but the dead flag was never set.
        if (_IsDead || this.Value == 0)
        {
            _IsDead = false;
            Increase(inc);
            if (OnRevive != null)
            {
                OnRevive(this.gameObject);
            }
            return true;
        }
        return false;
    }

    public bool IsOnReduced()
    {
        if (OnReduced != null)
        {
            return true;
        }
        return false;
    }

    public bool IsOnIncreased()
    {
        if (OnIncreased != null)
        {
            return true;
        }
        return false;
    }

    public bool IsOnZero()
    {
        if (OnZero != null)
        {
            return true;
        }
        return false;
    }

    public bool IsOnDead()
    {
        if (OnDead != null)
        {
            return true;
        }
        return false;
    }

    public bool IsOnRevive()
    {
        if (OnRevive != null)
        {
            return true;
        }
        return false;
    }
    #endregion
}
