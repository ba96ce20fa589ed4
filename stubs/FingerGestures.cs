// Stand-in for FingerGestures (touch input): the three static finger events; the host side raises them.
using UnityEngine;

public class FingerGestures : MonoBehaviour
{
    public delegate void FingerDownEventHandler(int fingerIndex, Vector2 fingerPos);
    public delegate void FingerMoveEventHandler(int fingerIndex, Vector2 fingerPos);
    public delegate void FingerUpEventHandler(int fingerIndex, Vector2 fingerPos, float timeHeldDown);

    public static event FingerDownEventHandler OnFingerDown;
    public static event FingerMoveEventHandler OnFingerMove;
    public static event FingerUpEventHandler OnFingerUp;

    // Host side.
    public static void RaiseFingerDown(int fingerIndex, Vector2 fingerPos) { OnFingerDown?.Invoke(fingerIndex, fingerPos); }
    public static void RaiseFingerMove(int fingerIndex, Vector2 fingerPos) { OnFingerMove?.Invoke(fingerIndex, fingerPos); }
    public static void RaiseFingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown) { OnFingerUp?.Invoke(fingerIndex, fingerPos, timeHeldDown); }
}
