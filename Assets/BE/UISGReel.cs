/*
 * Drives one reel column of a slot game from FixedUpdate. Spin starts a downward scroll that
 * speeds up, and each time the reel has moved one symbol height its position wraps back up while
 * SymbolShiftDown drops the bottom symbol and brings a pooled symbol into the top slot.
 * ApplyResult stores the target values and a state for each slot. Stop then switches to braking,
 * and the next shifts feed those values in so they land in slots 0 upward. After that, ReelStopped
 * fires once and the reel overshoots and springs back to zero. Symbol objects are reused from a
 * per-reel pool taken in Awake, and tuning values are copied from the parent SlotGame in Start.
 */
using System;
using System.Collections.Generic;
using Assets.SlotPerfectKit.Scripts;
using UnityEngine;
using Random = UnityEngine.Random;

namespace BE
{
    public class UISGReel : MonoBehaviour
    {
        /// <summary>
        /// During braking this follows the reel's y exactly as pos.y does, since both lose each
        /// move and gain each wrap; once shifting ends it keeps falling and drives the damping
        /// bounce.
        /// </summary>
        private float _breakY;

        /// <summary>
        /// Written by ApplyResult; after the stop, entry k ends up in Symbols[k], counting from the
        /// bottom.
        /// </summary>
        [HideInInspector] public int[] FinalValues;

        private SlotGame _game;
        private bool InSpin, InStop;
        public float SpinStopTime;
        public float Speed;

        /// <summary>
        /// Counts the shifts made since Stop and is reset in Spin. Shifts 0 to RowCount-1 place
        /// FinalValues, shift RowCount places one random symbol, and then shifting ends.
        /// </summary>
        public int StopOffset = 0;

        public Vector3[] SymbolPos;
        /// <summary>
        /// Slot 0 is the bottom one. The reel moves down, so symbols enter at index RowCount and
        /// leave from index 0, which puts RowCount+1 entries in use.
        /// </summary>
        public GameObject[] Symbols;

        public static Action<UISGReel> ReelStopped;

        /// <summary>
        /// Holds three entries, so a final shift can only use indexes 0 to 2.
        /// </summary>
        private int[] FinalStates;

        private Transform tr;

        private UISGReel _stoppedReel;
        /// <summary>
        /// Set by Spin and cleared when ReelStopped fires, so the event is raised at most once per
        /// spin.
        /// </summary>
        private bool _canPlay;
        private Dictionary<GameObject, List<GameObject>> _symbolPool = new Dictionary<GameObject, List<GameObject>>();
        private float _acceleration = 3000f;
        public float BreakAcceleration = 700f;
        public float SpeedMax = 100f;

        private void Awake()
        {
            FinalStates = new int[3];

            _symbolPool = BEObjectPool.instance.RegisterReel(this);
            tr = transform;
            // Taken here, as SlotGame.Start fills the reels before the reels' own Start.
            _game = tr.parent.GetComponent<SlotGame>();
        }

        private void Start()
        {
            // Replaces the values set in the inspector with the game's, so editing these fields on
            // the reel has no effect after Start.
            BreakAcceleration = _game.BreakAcceleration;
            _acceleration = _game.Acceleration;
            SpeedMax = _game.SpeedMax;
        }

        private void FixedUpdate()
        {
            if (!InSpin) return;


            var dt = Time.fixedDeltaTime;
            var pos = tr.localPosition;
            if (InStop)
            {
                Speed -= BreakAcceleration * dt;
                // The floor of 1 keeps the reel moving, so it still reaches the remaining shifts
                // and the end of the damping. For example, Speed 100 with BreakAcceleration 700 at
                // dt 0.02 loses 14 per step.
                if (Speed < 1) Speed = 1;

                var move = Speed * dt;
                pos.y -= move;
                _breakY -= move;

                if (StopOffset < _game.SlotMachine.RowCount + 1)
                {
                    if (pos.y < -_game.SymbolSizePlusMargin)
                    {
                        pos.y += _game.SymbolSizePlusMargin;
                        _breakY += _game.SymbolSizePlusMargin;
                        var randomValue = GetRandom();
                        // With RowCount 3, shifts 0, 1 and 2 push FinalValues[0..2] with their
                        // states and shift 3 pushes a random top symbol, which leaves
                        // FinalValues[k] in Symbols[k].
                        if (StopOffset < _game.SlotMachine.RowCount)
                            SymbolShiftDown(FinalValues[StopOffset], StopOffset);
                        else
                            SymbolShiftDown(randomValue);
                        StopOffset++;
                    }
                }
                else
                {
                    if (ReelStopped != null && _stoppedReel != null && _canPlay)
                    {
                        ReelStopped.Invoke(_stoppedReel);
                        _canPlay = false;
                    }

                    // Damping: as _breakY falls from -D to -2D, the line below mirrors pos.y from
                    // -D back to 0. With D 20, a _breakY of -25 gives -15, -35 gives -5, and
                    // anything below -40 snaps to 0 and ends the spin.
                    if (_breakY < -_game.DampingHeight * 2)
                    {
                        pos.y = 0f;
                        InStop = false;
                        InSpin = false;
                        
                        ChangeAllSymbolSprite(false);
                    }
                    else if (_breakY < -_game.DampingHeight)
                    {
                        pos.y = 2f * -_game.DampingHeight - _breakY;
                    }
                }
            }
            else
            {
                Speed += _acceleration * dt;
                if (Speed >= SpeedMax) Speed = SpeedMax;
                var move = Speed * dt;
                pos.y -= move;

                // At most one wrap happens per step; any remaining overshoot wraps on the
                // following steps.
                if (pos.y < -_game.SymbolSizePlusMargin)
                {
                    pos.y += _game.SymbolSizePlusMargin;
                    SymbolShiftDown(GetRandom());
                }
            }

            tr.localPosition = pos;
        }

        public int GetRandom()
        {
            // Returns a symbol index in [0, SymbolList.Count), because the int overload of
            // Random.Range excludes the maximum.
            return Random.Range(0, SlotGame.Instance.SlotMachine.SymbolList.Count);
        }

        public void SetSymbolRandom()
        {
            for (var i = 0; i < _game.SlotMachine.RowCount + 1; i++) SetSymbol(i, GetRandom());
        }

        public void SetSymbol(int y, int value, int state = 0)
        {
            // Hides the object already in the slot, which returns it to the pool.
            if (Symbols[y] != null) Symbols[y].SetActive(false);
            List<GameObject> gameObjects;
            GameObject freeSymbol = null;
            // Takes the first inactive instance of the value's prefab. If none is free or the
            // prefab is not pooled, it logs and the slot keeps its hidden object.
            if (_symbolPool.TryGetValue(SlotGame.GetSymbol(value).prfab, out gameObjects))
            {
                foreach (var o in gameObjects)
                {
                    if (!o.activeSelf)
                    {
                        freeSymbol = o;
                        break;
                    }
                }
            }

            if (freeSymbol != null)
            {
                // Applies the state from ApplyResult, 0 by default, before the instance is shown.
                freeSymbol.GetComponent<SymbolManager>().SetState(state);
                freeSymbol.SetActive(true);
                freeSymbol.transform.localPosition = SymbolPos[y];
                Symbols[y] = freeSymbol;
            }
            else
            {
                Debug.Log("NULLLLLLLL");
            }
        }

        public void ChangeAllSymbolSprite(bool blur)
        {
            // Covers every pooled instance of each symbol, active or not, so a hidden object
            // already has the same look when it is reused; instances without a blur image are left
            // unchanged.
            var count = _game.SlotMachine.SymbolList.Count;
            for (int i = 0; i < count; i++)
            {
                List<GameObject> gameObjects;
                if (_symbolPool.TryGetValue(SlotGame.GetSymbol(i).prfab, out gameObjects))
                {
                    foreach (var go in gameObjects)
                    {
                        var manager = go.GetComponent<SymbolManager>();
                        if (manager.ForegroundBlurImage != null)
                        {
                            if (blur)
                                manager.ChangeToBlur();
                            else manager.ChangeToNormal();
                        }
                    }
                }
            }
        }

        public void SymbolScaleReset()
        {
            for (var i = 0; i < _game.SlotMachine.RowCount + 1; i++) Symbols[i].transform.localScale = Vector3.one;
        }

        public void SymbolShiftDown(int addedValue, int finalIndex = -1)
        {
            for (var i = 0; i < _game.SlotMachine.RowCount + 1; i++)
            {
                // The bottom symbol leaves the view and goes back to the pool.
                if (i == 0)
                    Symbols[0].SetActive(false);

                if (i == _game.SlotMachine.RowCount)
                {
                    // Cleared first because the old top object now sits in slot RowCount-1;
                    // without this, SetSymbol would hide it.
                    Symbols[i] = null;
                    if (finalIndex != -1)
                        SetSymbol(i, addedValue, FinalStates[finalIndex]);
                    else
                        SetSymbol(i, addedValue);
                }
                else
                {
                    Symbols[i] = Symbols[i + 1];
                }

                var symbol = Symbols[i];

                if (symbol != null)
                    symbol.transform.localPosition = SymbolPos[i];
            }
        }

        public void Spin()
        {
            _breakY = 0f;
            Speed = 0f;
            StopOffset = 0;

            var pos = tr.localPosition;
            pos.y = 0f;
            tr.localPosition = pos;

            // Only the top slot gets a new symbol; the visible symbols are kept and scroll away.
            SetSymbol(_game.SlotMachine.RowCount, GetRandom());

            InSpin = true;
            InStop = false;
            // Symbols stay blurred while moving when the game enables it, and return to normal
            // when the damping ends.
            ChangeAllSymbolSprite(_game.BlurEnabled);
            _canPlay = true;
        }

        public void ApplyResult(int[] values)
        {
            FinalValues = values;

            for (var i = 0; i < 3; i++) FinalStates[i] = 0;

            // Matching neighbours set states that count down from the bottom: [a,a,b] gives 2,1,0,
            // [a,a,a] gives 3,2,1, [b,a,a] gives 0,2,1, and anything else gives 0,0,0. Only the
            // first three values are read.
            if (values[0] == values[1])
            {
                FinalStates[0] = 2;
                FinalStates[1] = 1;

                if (values[0] == values[2])
                {
                    FinalStates[0] = 3;
                    FinalStates[1] = 2;
                    FinalStates[2] = 1;
                }
            }
            else if (values[1] == values[2])
            {
                FinalStates[1] = 2;
                FinalStates[2] = 1;
            }
        }

        public void Stop(UISGReel stoppedReel)
        {
            // This is the reel that ReelStopped will report, and it need not be this instance.
            _stoppedReel = stoppedReel;
            InStop = true;
            // Starting _breakY at the current y keeps it in step with pos.y through braking.
            // FinalValues must already be set before the first wrap after this call.
            if (tr != null) _breakY = tr.localPosition.y;
        }

        /// <summary>
        /// Also true before the first Spin.
        /// </summary>
        public bool Completed => !InStop && !InSpin;
    }
}
