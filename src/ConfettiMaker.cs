/*
 * Runs a falling-confetti effect over a box collider's area using a pool of pieces. Start
 * pre-fills the dead pool and Begin turns spawning on. Each Update emits pieces at SpawnRate per
 * second from just above the box top, moves and spins the live ones, and returns to the pool any
 * piece whose top edge has dropped below the box bottom. After End, pieces keep falling, and
 * observers are notified once the last live piece is recycled.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[RequireComponent(typeof(BoxCollider))]
public class ConfettiMaker : Subject
{
    public Confetti[] m_ConfettiPrefabs;
    public Color[] m_RandomColors;
    public bool m_IsActive;
    public float MinPositionVelocity = 500.0f;
    public float MaxPositionVelocity = 600.0f;
    public float MinRotationVelocity = 90.0f;
    public float MaxRotationVelocity = 180.0f;
    public int SpawnRate = 10;

	public float m_MaxRandomSizeScalar = 1.0f;
	public float m_MinRandomSizeScalar = 1.0f;

    [SerializeField]
    private AudioClip m_PayoffJingle = null;

    private BoxCollider m_BoxCollider;

    private float m_LastSpawnTime;
    private float m_Time;
    private int m_InitialConfettiIndex;

    /// <summary>
    /// Pooled pieces are inactive in m_DeadConfettis and active in m_AliveConfettis, and each piece
    /// moves between the two lists.
    /// </summary>
    private List<Confetti> m_DeadConfettis = new List<Confetti>();
    private List<Confetti> m_AliveConfettis = new List<Confetti>();
    /// <summary>
    /// Original prefab scale of each piece, so random resizing on each spawn starts from it instead
    /// of compounding.
    /// </summary>
    private Dictionary<Confetti, Vector3> m_BaseScales = new Dictionary<Confetti, Vector3>();

    public List<Confetti> ConfettisAlive
    {
        get
        {
            return m_AliveConfettis;
        }
    }

    #region MonoBehaviours

    protected virtual void Start()
    {
        m_BoxCollider = GetComponent<Collider>() as BoxCollider;

        // Pre-creates SpawnRate pieces, one second's worth at the configured rate, so early spawns
        // reuse pooled objects.
        for (int i = 0, loopTo = SpawnRate; i < loopTo; i++)
        {
            FeedDeadConfetti();
        }
        m_LastSpawnTime = m_Time;
    }

    protected virtual void Update()
    {
        // While paused, nothing spawns or moves and the timer does not advance.
        if (PauseManager.Instance.IsPaused == true)
        {
            return;
        }
        if (m_IsActive)
        {
            m_Time += Time.deltaTime;
            float deltaTime = (m_Time - m_LastSpawnTime);
            // Whole pieces owed since the last batch: with SpawnRate 10 and 0.25 s elapsed, 2.5
            // truncates to 2, and resetting m_LastSpawnTime starts the next count from this frame.
            int deadConfettiToSpawn = (int)(deltaTime * SpawnRate);
            if (deadConfettiToSpawn > 0)
            {
                for (int i = 0; i < deadConfettiToSpawn; i++)
                {
                    SpawnConfetti();
                }
                m_LastSpawnTime = m_Time;
            }
        }

        // Walks backward so that RemoveAt on a recycled piece doesn't shift pieces not yet
        // visited.
        for (int i = m_AliveConfettis.Count - 1; i >= 0; i--)
        {
            m_AliveConfettis[i].transform.position += m_AliveConfettis[i].PositionVelocity * Time.deltaTime;

            if (m_AliveConfettis[i].m_UseRotation)
            {
                m_AliveConfettis[i].transform.localEulerAngles += new Vector3(0, 0, (m_AliveConfettis[i].RotationVelocity * Time.deltaTime));
            }

			// Top edge of the piece, taken from its collider, else its renderer, else only its
			// pivot.
			float confettiMaxY;

            if (m_AliveConfettis[i].GetComponent<Collider>() != null)
            {
                confettiMaxY = m_AliveConfettis[i].GetComponent<Collider>().bounds.max.y;
            }
            else if (m_AliveConfettis[i].GetComponent<Renderer>() != null)
            {
				confettiMaxY = m_AliveConfettis[i].GetComponent<Renderer>().bounds.max.y;
            }
            else
            {
                Debug.LogWarning("Missing renderer and collider on confetti: " + m_AliveConfettis[i].name);
				confettiMaxY = m_AliveConfettis[i].transform.position.y;
            }

			if(confettiMaxY <= m_BoxCollider.bounds.min.y)
            {
                m_AliveConfettis[i].gameObject.SetActive(false);
                m_DeadConfettis.Add(m_AliveConfettis[i]);
                m_AliveConfettis.RemoveAt(i);

                // Fires only after End, once the last live piece has left the box.
                if (m_IsActive == false && m_AliveConfettis.Count <= 0)
                {
                    NotifyObservers(null);
                }
            }
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        for (int i = 0; i < m_AliveConfettis.Count; i++)
        {
            if (m_AliveConfettis[i] != null)
            {
                Destroy(m_AliveConfettis[i].gameObject);
            }
        }
        m_AliveConfettis.Clear();
        for (int i = 0; i < m_DeadConfettis.Count; i++)
        {
            if (m_DeadConfettis[i] != null)
            {
                Destroy(m_DeadConfettis[i].gameObject);
            }
        }
        m_DeadConfettis.Clear();
    }

    #endregion

    /// <summary>
    /// Resets the timer so the first batch is counted from this moment, then plays the payoff
    /// jingle.
    /// </summary>
    public void Begin()
    {
        m_IsActive = true;
        m_Time = 0.0f;
        m_LastSpawnTime = m_Time;

        AudioManager.Instance.PlayJingle(m_PayoffJingle);
    }

    /// <summary>
    /// Stops new spawns only; pieces already falling finish and then trigger the observer notice in
    /// Update.
    /// </summary>
    public void End()
    {
        m_IsActive = false;
        m_Time = 0.0f;
        m_LastSpawnTime = m_Time;
    }

    private void FeedDeadConfetti()
    {
        // Cycles through m_ConfettiPrefabs in order, so pool pieces alternate prefabs; the modulo
        // needs at least one prefab.
        Confetti newConfetti = (Confetti)GameObject.Instantiate(m_ConfettiPrefabs[m_InitialConfettiIndex]);
        m_InitialConfettiIndex++;
        m_InitialConfettiIndex %= m_ConfettiPrefabs.Length;

        newConfetti.gameObject.layer = LayerMask.NameToLayer("GUI");
        newConfetti.transform.parent = transform;
        newConfetti.transform.localPosition = Vector3.zero;
        m_BaseScales[newConfetti] = newConfetti.transform.localScale;
        newConfetti.gameObject.SetActive(false);

        m_DeadConfettis.Add(newConfetti);
    }

    private void SpawnConfetti()
    {
        // Grows the pool by one when it is empty, so spawning never stalls for lack of pieces.
        if (m_DeadConfettis.Count == 0)
        {
            FeedDeadConfetti();
        }

        if (m_DeadConfettis.Count > 0)
        {
            Confetti confetti = m_DeadConfettis[UnityEngine.Random.Range(0, m_DeadConfettis.Count)];
            // Straight down at a random speed in units per second, 500 to 600 with the defaults.
            confetti.PositionVelocity = new Vector3(0, -1, 0) * UnityEngine.Random.Range(MinPositionVelocity, MaxPositionVelocity);

            if (m_RandomColors != null && m_RandomColors.Length > 0 && confetti.GetComponent<Renderer>() != null)
            {
                confetti.GetComponent<Renderer>().material.color = m_RandomColors[UnityEngine.Random.Range(0, m_RandomColors.Length)];
            }
            
            if (confetti.m_UseRotation)
            {
                confetti.transform.localEulerAngles = new Vector3(0, 0, UnityEngine.Random.Range(0.0f, 270.0f));
                confetti.RotationVelocity = UnityEngine.Random.Range(MinRotationVelocity, MaxRotationVelocity);
            }

            float spawnXPos = UnityEngine.Random.Range(m_BoxCollider.bounds.min.x, m_BoxCollider.bounds.max.x);
			float confettiYExtents;

			if (confetti.GetComponent<Collider>() != null)
			{
				confettiYExtents = confetti.GetComponent<Collider>().bounds.extents.y;
			}
			else if (confetti.GetComponent<Renderer>() != null)
			{
				confettiYExtents = confetti.GetComponent<Renderer>().bounds.extents.y;
			}
			else
			{
				Debug.LogWarning("Missing renderer and collider on confetti: " + confetti.name);
				confettiYExtents = 0;
			}

			// Placing the center half a piece-height above the box top starts the piece just above
			// the box.
			float spawnYPos = m_BoxCollider.bounds.max.y + confettiYExtents;           
            confetti.transform.position = new Vector3(spawnXPos, spawnYPos, transform.position.z);

            Vector3 tmpScale = m_BaseScales[confetti];
            tmpScale = tmpScale * UnityEngine.Random.Range(m_MinRandomSizeScalar, m_MaxRandomSizeScalar);
            // Keeps the current z scale and randomizes only x and y from the base scale.
            confetti.transform.localScale = new Vector3(tmpScale.x, tmpScale.y, confetti.transform.localScale.z);

            confetti.gameObject.SetActive(true);

            m_DeadConfettis.Remove(confetti);
            m_AliveConfettis.Add(confetti);
        }
    }
}
