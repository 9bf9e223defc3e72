using UnityEngine;

public class driftZone : MonoBehaviour
{
    /// <summary>
    /// Direction the drift will curve the player.
    /// </summary>
    public DriftDir direction = DriftDir.Left;

    /// <summary>
    /// Wide = Larger Hitbox, Less Drift Handling, More Speed.
    /// Tight = Smaller Hitbox, More Drift Handling, Less Speed.
    /// </summary>
    public DriftSev severity = DriftSev.Tight;

    /// <summary>
    /// The values are signs, -1 for left and 1 for right, so they can scale a turn direction.
    /// </summary>
    public enum DriftDir { Left = -1, Right = 1 }

    /// <summary>
    /// Tight defaults to one and Wide to zero.
    /// </summary>
    public enum DriftSev { Wide = 0, Tight = 1 }
}
