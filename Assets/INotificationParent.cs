using UnityEngine;

/// <summary>
/// A screen part (lobby, game, side game) that can host the quest progress notification: where it
/// hangs, where it shows and hides, and whether a notch is drawn beside it.
/// </summary>
public interface INotificationParent
{
    Transform GetParentTransform();

    Vector3 GetUpGlobalPosition();

    Vector3 GetDownGlobalPosition();

    bool HasNotch();

    Vector3 GetNotchOffset();
}
