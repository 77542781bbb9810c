/*
 * Opens the door once every blob in m_blobs reports dead by playing the liftdoorup animation.
 * Update polls the blobs each frame until then.
 */
using UnityEngine;

[AddComponentMenu("Advanced Platformer 2D/Samples/APSampleDoor")]
public class APSampleDoor : MonoBehaviour
{
    public APSampleBlob[] m_blobs = null; 

    bool m_isOpened = false; 

    void Start()
    {
        m_isOpened = false; 
    }

    void Update()
    {
        // An empty blob array never opens the door, and m_isOpened stops the polling after
        // opening.
        if(m_isOpened || m_blobs.Length == 0)
        {
            return; 
        }

        int killedblobCount = 0; 
        foreach(APSampleBlob b in m_blobs)
        {
            if(b.IsDead())
            {
                killedblobCount++; 
            }
        }

        if(killedblobCount == m_blobs.Length)
        {
            m_isOpened = true; 
            GetComponent<Animator>().Play("liftdoorup"); 
        }
    }
}
