using UnityEngine;
using System.Collections.Generic;

public class VOController : MonoBehaviour
{
    /* PUBLIC DELEGATES */
    public delegate void OnQueuedVOEnded();
    public delegate void OnQueuedVOPlayed(string VOPath);

    /* PSEUDO STRUCTS FOR SPECIAL VO PLAYBACK OPTIONS */
    public struct sVOInfo
    {
        public string m_VOPath; // Path to the VO to play
        public bool m_IsQueued;
        public bool m_IsForced;
        public float m_DoNotPlayTime; // time for not repeating the played VO again

        public OnQueuedVOPlayed m_OnQueuedVOPlayed; // callback for queued VO that is played
        public float m_DelayPlayTime;

        /** Create the VO Info Struct
         */
        public sVOInfo(string voPath, bool isQueued, bool isForced, float doNotPlayTime = 0f, OnQueuedVOPlayed onQueuedVOPlayed = null, float delayPlayTime = 0f)
        {
            m_VOPath = voPath;
            m_IsQueued = isQueued;
            m_IsForced = isForced;
            m_DoNotPlayTime = doNotPlayTime;
            m_OnQueuedVOPlayed = onQueuedVOPlayed;
            m_DelayPlayTime = delayPlayTime;
        }

        /** Create the VO Info Struct
         */
        public sVOInfo(string voPath)
        {
            m_VOPath = voPath;
            m_IsQueued = false;
            m_IsForced = true;
            m_DoNotPlayTime = 0f;
            m_OnQueuedVOPlayed = null;
            m_DelayPlayTime = 0f;
        }
    }

    /*PRIVATE PARAMETERS*/
    /* singleton instance */
    private static VOController m_Instance = null;
    protected const float DELAY_BETWEEN_VOS = 1f;
    public const float DEFAULT_DO_NOT_PLAY_TIME = 180f;
    private OnQueuedVOEnded m_OnQueuedVOsEnded = null; // callback called when a VO sequence ended

    /*PROTECTED PARAMETERS*/
    protected float m_Delay = DELAY_BETWEEN_VOS;
    protected float m_CurrentDelay = DELAY_BETWEEN_VOS;

    /* list of the VOs that should not be played again in a certain time frame */
    protected Dictionary<string, float> m_CurrentDoNotPlays = new Dictionary<string, float>();
    /* list of the VOs that should be played with a certain delay */
    protected Dictionary<sVOInfo, float> m_CurrentDelayedVOs = new Dictionary<sVOInfo, float>();

    /*PRIVATE PARAMETERS*/
    private List<sVOInfo> m_QueuedVOs = new List<sVOInfo>(); // list of the queued VOs
    private bool m_IsActive = false;
    private bool m_CanPlayVO = true; // flag to mark if we can play a new VO, set when current playing VO ends
    private bool m_IsVOPlaying = false; // if a VO sound cue is playing
    private sVOInfo m_VOInfoToPlay; // vo info to play

    /*GET-SET*/
    public static bool IsInstanceNull { get { return m_Instance == null; } }
    public static VOController Instance
    {
        get
        {
            if (m_Instance == null)
            {
                GameObject go = new GameObject("VOController");
                m_Instance = go.AddComponent<VOController>();
            }
            return VOController.m_Instance;
        }
    }

    public bool CanPlayVO { get { return m_CanPlayVO; } }

    public float DelayBetweenVOs { get { return m_Delay; } set { m_Delay = value; } }

    public bool IsVOPlaying
    {
        get { return m_IsVOPlaying; }
    }

    /*MONOBEHAVIOURS*/
    // Update is called once per frame
    protected virtual void Update()
    {
        // check if need to play next vo in the queue
        if (m_CanPlayVO == false)
        {
            if ((m_IsVOPlaying == true || m_QueuedVOs.Count > 0) && 
                AudioManager.Instance.IsVOSFXPlaying() == false && 
                AudioManager.Instance.IsVOSFXPaused == false)
            {
                m_IsVOPlaying = false;
                // check if there's a queued vo
                if (m_QueuedVOs.Count > 0)
                {
                    if (m_CurrentDelay <= 0)
                    {
                        // play it, taken off the queue first: its played callback may change the queue
                        sVOInfo queuedVO = m_QueuedVOs[0];
                        m_QueuedVOs.RemoveAt(0);
                        PlayQueuedVO(queuedVO);
                        m_CurrentDelay = m_Delay;
                    }
                    else
                    {
                        // wait the delay
                        m_CurrentDelay -= Time.deltaTime;
                    }
                }
                else
                {
                    // no queued vo left, enable playing of new vo
                    m_CanPlayVO = true;
                    m_VOInfoToPlay.m_VOPath = string.Empty;

                    if (m_OnQueuedVOsEnded != null)
                    {
                        // call on ended event, cleared first: it may start a sequence with its own
                        OnQueuedVOEnded onQueuedVOsEnded = m_OnQueuedVOsEnded;
                        m_OnQueuedVOsEnded = null;
                        onQueuedVOsEnded();
                    }
                }
            }
        }

        // update the time left for vos and remove them from the list when time left is 0.
        // Make a 'clone' of keys array so that we can change content of the dictionary
        string[] keys = new string[m_CurrentDoNotPlays.Keys.Count];
        m_CurrentDoNotPlays.Keys.CopyTo(keys, 0);

        foreach (string voPath in keys)
        {
            if (!string.IsNullOrEmpty(voPath) && m_CurrentDoNotPlays.ContainsKey(voPath) == true)
            {
                m_CurrentDoNotPlays[voPath] -= Time.deltaTime;
                if (m_CurrentDoNotPlays[voPath] <= 0)
                {
                    m_CurrentDoNotPlays.Remove(voPath);
                }
            }
        }

        // update the time left for delayed VOs and remove them from the list when time left is 0.
        // Make a 'clone' of keys array so that we can change content of the dictionary
        sVOInfo[] delayedKeys = new sVOInfo[m_CurrentDelayedVOs.Keys.Count];
        m_CurrentDelayedVOs.Keys.CopyTo(delayedKeys, 0);

        foreach (sVOInfo voKey in delayedKeys)
        {
            if (m_CurrentDelayedVOs.ContainsKey(voKey) == true)
            {
                m_CurrentDelayedVOs[voKey] -= Time.deltaTime;
                if (m_CurrentDelayedVOs[voKey] <= 0)
                {
                    // play vo
                    PlayVO(new sVOInfo(voKey.m_VOPath, 
                                       voKey.m_IsQueued, 
                                       voKey.m_IsForced, 0f, 
                                       voKey.m_OnQueuedVOPlayed, 
                                       0f), 
                           m_OnQueuedVOsEnded);

                    m_CurrentDelayedVOs.Remove(voKey);
                }
            }
        }
    }

    /**
     * Try to play a VO on the queue using the specified parameter.
     * 
     * Set isForced to TRUE to play the VO regardless if it is currently playing a VO or not, otherwise set to FALSE
     * Set isQueued to TRUE to queue the VO if it is currently playing a VO, otherwise set to FALSE
     * 
     * returns true if vo is played, otherwise false
     */
    public bool PlayVO(sVOInfo vo, OnQueuedVOEnded onQueuedVoEnded = null)
    {
        if (vo.m_DoNotPlayTime > 0 && m_CurrentDoNotPlays.ContainsKey(vo.m_VOPath) == true)
        {
            return false;
        }
        if (vo.m_DelayPlayTime > 0)
        {
            m_OnQueuedVOsEnded = onQueuedVoEnded;
            m_CurrentDelayedVOs[vo] = vo.m_DelayPlayTime;
            return false;
        }
        if (vo.m_IsForced == true || m_CanPlayVO == true)
        {
            m_OnQueuedVOsEnded = onQueuedVoEnded;
            m_CurrentDelay = m_Delay;

            // remove current queued since we need to play another VO
            m_QueuedVOs.Clear();

            // play the vo
            PlayQueuedVO(vo);
            return true;
        }

        else if (vo.m_IsQueued)
        {
            bool bDuplicateVO = (vo.m_VOPath == m_VOInfoToPlay.m_VOPath);
            foreach (sVOInfo _info in m_QueuedVOs)
            {
                if (_info.m_VOPath == vo.m_VOPath)
                {
                    bDuplicateVO = true;
                    break;
                }
            }

            if (!bDuplicateVO)
            {
                if (onQueuedVoEnded != null)
                {
                    m_OnQueuedVOsEnded = onQueuedVoEnded;
                }
                m_QueuedVOs.Add(vo);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Stop current VO and clear the VO queue.
    /// </summary>
    public void StopVO(bool ignoreVOEndedCallback = true)
    {
        m_CanPlayVO = true;
        m_IsVOPlaying = false;
        m_VOInfoToPlay.m_VOPath = string.Empty;
		if (!AudioManager.IsInstanceNull)
		{
			AudioManager.Instance.StopVOSFX ();
		}
        ClearVOQueue(ignoreVOEndedCallback);
    }

    /// <summary>
    /// Clears the VO queue.
    /// </summary>
    public void ClearVOQueue(bool ignoreVOEndedCallback = true)
    {
        m_QueuedVOs.Clear();

        if (ignoreVOEndedCallback == false)
        {
            if (m_OnQueuedVOsEnded != null)
            {
                OnQueuedVOEnded onQueuedVOsEnded = m_OnQueuedVOsEnded;
                m_OnQueuedVOsEnded = null;
                onQueuedVOsEnded();
            }
        }
    }
    public void ClearDoNotPlayVOQueue()
    {
        m_CurrentDoNotPlays.Clear();
    }

    /**
     * Play all the voPath sequentially using the specified parameters
     * Delay for each VO is added depending on the delayBetweenVOs parameter
     * 
     * Set the value of doNotPlayTime to a positive value (number bigger than 0) 
     * if you don't want VO to be played again within the set time frame
     * 
     * Set callback method for onQueudVOPlayed to listen when a queud VO is played.
     * 
     * Set callback method for onVOSequenceEnded to listen when the VO Sequence is ended
    */
    public void PlayVOSequence(string[] voPaths, bool isQueued = false, bool isForced = true, float delayBetweenVOs = 0f, float doNotPlayTime = 0f, OnQueuedVOPlayed onQueuedVOPlayed = null, OnQueuedVOEnded onVOSequenceEnded = null)
    {
        // set the delay
        m_Delay = delayBetweenVOs;

        if (voPaths.Length == 1)
        {
            // if there is only one VO path passed in as parameter, play it normally
            PlayVO(new sVOInfo(voPaths[0], isQueued, isForced, doNotPlayTime, onQueuedVOPlayed), onVOSequenceEnded);
        }
        else
        {
            for (int i = 0; i < voPaths.Length; i++)
            {
                if (i == 0)
                {
                    // play the VO provided the user
                    PlayVO(new sVOInfo(voPaths[i], isQueued, isForced, doNotPlayTime, onQueuedVOPlayed), null);
                }
                // if this is last VO, add the delegate
                else if (i == voPaths.Length - 1)
                {
                    PlayVO(new sVOInfo(voPaths[i], true, false, doNotPlayTime, onQueuedVOPlayed), onVOSequenceEnded);
                }
                else
                {
                    PlayVO(new sVOInfo(voPaths[i], true, false, doNotPlayTime, onQueuedVOPlayed), null);
                }
            }
        }
    }

    /**
     * Play one of the voPath randomly using the specified parameters       
     *
     * Set the value of doNotPlayTime to a positive value (number bigger than 0) 
     * if you don't want VO to be played again within the set time frame
     * 
     * Set callback method for onQueudVOPlayed to listen when a queud VO is played.
     * 
     * Set callback method for onVOSequenceEnded to listen when the VO Sequence is ended
    */
    public void PlayRandomVO(string[] voPaths, bool isQueued = false, bool isForced = true, float doNotPlayTime = 0f, OnQueuedVOPlayed onQueuedVOPlayed = null, OnQueuedVOEnded onQueuedVoEnded = null, float delayedPlayTime = 0f)
    {
        int idx = Random.Range(0, voPaths.Length);
        for (int i = 0; i < voPaths.Length; i++)
        {
            if (i == idx)
            {
                // play the VO provided the isForced parameter
                PlayVO(new sVOInfo(voPaths[idx], isQueued, isForced, doNotPlayTime, onQueuedVOPlayed, delayedPlayTime), onQueuedVoEnded);
            }
            else if (doNotPlayTime > 0 && m_CurrentDoNotPlays.ContainsKey(voPaths[i]) == false)
            {
                // temporarily prevent playing of the VOs that are not chosen
                m_CurrentDoNotPlays.Add(voPaths[i], doNotPlayTime);
            }
        }
    }

    /*PRIVATE FUNCTIONS*/

    /** Function to play the VO 
     */
    private void OnPlayVO()
    {
        // set even when nothing can be played, so that Update goes on with the queue and its end
        m_IsVOPlaying = true;

        // play the VO sound sfx
		if (!AudioManager.IsInstanceNull && string.IsNullOrEmpty(m_VOInfoToPlay.m_VOPath) == false)
        {
            if (AudioManager.Instance.IsVOEnabled)
            {
                AudioManager.Instance.PlayVOSFXWithCallback(m_VOInfoToPlay.m_VOPath, null);

                if (m_VOInfoToPlay.m_OnQueuedVOPlayed != null)
                {
                    // call callback when queued VO is played
                    m_VOInfoToPlay.m_OnQueuedVOPlayed(m_VOInfoToPlay.m_VOPath);
                }
                if (m_VOInfoToPlay.m_DoNotPlayTime > 0)
                {
                    // add the VO path to the list of VOs that should not be played again 
                    m_CurrentDoNotPlays[m_VOInfoToPlay.m_VOPath] = m_VOInfoToPlay.m_DoNotPlayTime;
                }
            }
        }
    }

    /** Function to play the queued VOs
     */
    private void PlayQueuedVO(sVOInfo queuedVO)
    {
        m_CanPlayVO = false;
        m_VOInfoToPlay = queuedVO;
        if (m_IsActive == false)
        {
            OnPlayVO();
        }
    }
}
