// Stand-in for the Unity engine's standard assets: the depth of field image effect, which here only
// holds its focal target.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class DepthOfField : MonoBehaviour
	{
		public Transform focalTransform;
	}
}
