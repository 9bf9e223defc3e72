// The host's part: a blank placeholder for the motion blur image effect on the kart cameras. It
// draws nothing; imageEffectsManager turns it on and off.
using UnityEngine;

public class MotionBlur : MonoBehaviour
{
}
