/*
 * Animates a displayed whole number toward new targets. Each ChangeTo records a from-to step in a
 * list, and the owner must call Update every frame. Update moves the shown value across the step's
 * full distance over the increase or decrease time, then loads the next step. Setting Current
 * jumps without animating. Text goes to a UI Text, a TextMeshPro label, or both, formatted with
 * group separators. PanNumberProperties holds one step's start, end and time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Assets.Dranolio.PanNumber
{
  public class PanNumber
  {
    /// <summary>
    /// The target value, updated at once by ChangeTo and Current while the shown text may still be
    /// animating toward it.
    /// </summary>
    private long _panNumber;

    public Text NumberText;

    public TextMeshProUGUI NumberTextMeshPro;
    private long _lastNumber;
    private float _increaseTime;
    private float _decreaseTime;
    /// <summary>
    /// Text is rewritten only every _updateInterval animated frames, and 1 writes every frame; 0
    /// would make the modulo in CallOnUpdate divide by zero.
    /// </summary>
    private int _updateInterval;
    private int _stepCount;

    public PanNumber(Text numberText, float increaseTime = 1, float decreaseTime = 1, int updateInterval = 1)
    {
      NumberText = numberText;
      _increaseTime = increaseTime;
      _decreaseTime = decreaseTime;
      _updateInterval = updateInterval;
    }
    public PanNumber(TextMeshProUGUI numberText, float increaseTime = 1, float decreaseTime = 1, int updateInterval = 1)
    {
      NumberTextMeshPro = numberText;
      _increaseTime = increaseTime;
      _decreaseTime = decreaseTime;
      _updateInterval = updateInterval;
    }

	    /// <summary>
	    /// With no label, the animation still runs but changes no text until NumberText or
	    /// NumberTextMeshPro is assigned.
	    /// </summary>
	    public PanNumber(float increaseTime = 1, float decreaseTime = 1, int updateInterval = 1)
    {
      _increaseTime = increaseTime;
      _decreaseTime = decreaseTime;
      _updateInterval = updateInterval;  
    }

    public long Current
    {
      get
      {
        return _panNumber;
      }
      set
      {
        // Jumps without adding a step; steps already in the list keep running and will write their
        // own values.
        _panNumber = value;
        ChangeText(value);
      }
    }

    private void ChangeText(double number)
    {
      // Flooring matters for animated fractions: 41.7 shows as 41, where N0 alone would round it
      // to 42.
      number = Math.Floor(number);
      if(NumberText != null)
      {
        NumberText.text = number.ToString("N0");
      }
      if(NumberTextMeshPro != null)
      {
        NumberTextMeshPro.text = number.ToString("N0");
      }
    }

    public void Add(long amount)
    {
      // Adds to the target, not the shown value, so two Add(10) calls from 0 queue the steps 0→10
      // and 10→20.
      ChangeTo(_panNumber + amount);
    }

    public void ChangeTo(long to)
    {
      _lastNumber = _panNumber;
      _panNumber = to;

      // Equal values pick the decrease time; such a step has zero distance and ends on its first
      // Update.
      var time = _lastNumber < to ? _increaseTime : _decreaseTime;
      _animList.Add(new PanNumberProperties(_lastNumber, to, time));

      // Only a step added to an empty list is loaded here; later steps load when the one before
      // finishes.
      if (_animList.Count == 1)
      {
        LoadQueueHead();
      }
    }

    public void ClearAllAnimations()
    {
      // Drops pending steps and shows the target at once.
      _animList.Clear();
      _isNewNumberLoaded = false;
      ChangeText(_panNumber);
    }

    public float IncreaseTime { get { return _increaseTime; } set { _increaseTime = value; }}
    
    public float DecreaseTime { get { return _decreaseTime; } set { _decreaseTime = value; } }

    private List<PanNumberProperties> _animList = new List<PanNumberProperties>();

    public bool InChange
    {
      get { return _animList.Count != 0; }
    }

    public bool IsFinished
    {
      get { return _animList.Count == 0; }
    }

    private bool _isNewNumberLoaded;

    private double _deltaFrom;
    private double _deltaTo;
    private double _totalDelta;

    private void LoadQueueHead()
    {
      if (_animList.Count == 0)
      {
        return;
      }
      var first = _animList[0];

      _deltaFrom = first.From;
      _deltaTo = first.To;

      // Update divides this distance by the current IncreaseTime or DecreaseTime, so changing
      // either mid-step changes the speed.
      _totalDelta = Math.Abs(_deltaTo - _deltaFrom);

      _isNewNumberLoaded = true;
    }

    private void DeleteFromQueue()
    {
      ChangeText(_deltaTo);
      _isNewNumberLoaded = false;
      _animList.RemoveAt(0);
      LoadQueueHead();
    }

    public void Update()
    {
      if (!_isNewNumberLoaded)
      {
        return;
      }

      // Direction comes from the current position, so a step with equal ends takes the else
      // branch.
      if (_deltaFrom < _deltaTo)
      {
        // Example: 0 to 1000 with an increase time of 2 at 60 fps adds about 8.33 per frame and
        // reaches 1000 after about 120 frames.
        _deltaFrom += _totalDelta * Time.deltaTime / _increaseTime;
        CallOnUpdate(_deltaFrom);
        if (_deltaFrom >= _deltaTo)
        {
          // The last frame may overshoot; DeleteFromQueue then writes the exact target.
          DeleteFromQueue();
        }
      }
      else
      {
        _deltaFrom -= _totalDelta * Time.deltaTime / _decreaseTime;
        CallOnUpdate(_deltaFrom);
        if (_deltaFrom <= _deltaTo)
        {
          DeleteFromQueue();
        }
      }


    }

    private void CallOnUpdate(double newValue)
    {
      // The counter runs across all steps and is never reset; with an interval of 3, every third
      // animated frame updates the text, and DeleteFromQueue still writes each step's final value.
      if ((_stepCount += 1) % _updateInterval == 0)
      {
        ChangeText(newValue);
      }
    }

  }

  /// <summary>
  /// Immutable record of one queued step; Update reads PanNumber's own times rather than Time.
  /// </summary>
  public class PanNumberProperties
  {
    public PanNumberProperties(long from, long to, float time)
    {
      From = from;
      To = to;
      Time = time;
    }

    public long From { get; private set; }
    public long To { get; private set; }
    public float Time { get; private set; }
  }
}
