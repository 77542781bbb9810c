using UnityEngine;

// NOTE: This is a simple "Restart On Die" script to restart level when character has died
[AddComponentMenu("Advanced Platformer 2D/Samples/APSampleRestartOnDie")]
public class APSampleRestartOnDie : MonoBehaviour
{
    public float m_minHeight = -100;
	
	// Update is called once per frame
	void Update ()
    {
        // Reaching m_minHeight (default -100) or lower reloads the current scene.
        if(transform.position.y <= m_minHeight)
        {
            Application.LoadLevel(Application.loadedLevel);
        }
	}
}
