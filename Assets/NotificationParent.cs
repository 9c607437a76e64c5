using UnityEngine;

/// <summary>
/// Marks a screen part (lobby, game, side game) as a host of the quest progress notification: the
/// notification hangs under Parent (this object when unset), shows at UpPosition and hides at
/// DownPosition.
/// </summary>
public class NotificationParent : MonoBehaviour, INotificationParent
{
    public Transform Parent;

    public Transform UpPosition;

    public Transform DownPosition;

    public bool Notch;

    public Vector3 NotchOffset;

    public Transform GetParentTransform()
    {
        return Parent != null ? Parent : transform;
    }

    public Vector3 GetUpGlobalPosition()
    {
        return UpPosition.position;
    }

    public Vector3 GetDownGlobalPosition()
    {
        return DownPosition.position;
    }

    public bool HasNotch()
    {
        return Notch;
    }

    public Vector3 GetNotchOffset()
    {
        return NotchOffset;
    }
}
