using Assets.Scripts.Model;

/// <summary>
/// Raised by SpinController once a spin has been scored: the machine, the line count, the
/// per-line bet and the result.
/// </summary>
public delegate void SpinCompletedDelegateHandler(string slotName, int slotId, int line, long bet, SpinResult result);
