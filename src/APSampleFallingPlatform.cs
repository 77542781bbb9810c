/*
 * A sample platform component that adds nothing to APHitable.
 */
using UnityEngine;

[AddComponentMenu("Advanced Platformer 2D/Samples/APSampleFallingPlatform")]
public class APSampleFallingPlatform : APHitable
{

}
