using UnityEngine;

/// <summary>
/// Replaces odd-indexed sample values with those of the previous buffer.
/// Can be used to simulate stereo audio by having different
/// values for even and odd samples.
/// Taken from http://www.soundonsound.com/sos/feb07/articles/surroundsecrets.htm
/// </summary>
public class SimulatedStereoAudio : MonoBehaviour 
{
    protected float[] m_Buffer;
    protected float[] m_TempBuffer;

    [SerializeField]
    protected bool m_IsEnabled = true;

    public bool IsEnabled { 
        get{ return m_IsEnabled; } 
        set{ m_IsEnabled = value; }
    }
    
    // To be attached to a sound source game object that is playing a 16-bit
    // unity, AIFF, etc
    protected void OnAudioFilterRead(float[] data, int channels)
    {
        if(m_IsEnabled)
        {
            if(m_Buffer == null)
            {
                m_Buffer = new float[data.Length];
                m_TempBuffer = new float[data.Length];
            }
            else
            {
                // Copy the buffer
                for(int i = 0; i < data.Length; i++)
                {
                    m_TempBuffer[i] = data[i];
                }
                // Replace the odd values with those of the previous buffer
                for(int i = 1; i < data.Length; i += 2)
                {
                    data[i] = m_Buffer[i];
                }
                // Save the unmodified buffer
                for(int i = 0; i < data.Length; i++)
                {
                    m_Buffer[i] = m_TempBuffer[i];
                }
            }
        }
    }    
}
