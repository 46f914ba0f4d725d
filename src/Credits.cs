/*
 * Builds a scrolling credits list from an XML text resource and shows it through a fixed pool of
 * line objects that are recycled as they scroll off the top. LoadCredits fills m_CreditsInfoList
 * once, StartCredits lays out the first pool of lines, and ScrollCreditsCoroutine moves them up
 * each frame, refilling from the list until every entry has passed. Touch callbacks stop the
 * coroutine and drive the same MoveWithDelta path by hand. Update then applies decaying momentum
 * and restarts the coroutine once the momentum has stopped.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Security;
using System;
using Mono.Xml;

public class Credits : MonoBehaviour, ITouchable
{
	/// <summary>
	/// The value decides which prefab and character size InstantiateCreditsComponent uses; Image
	/// entries come from m_ImageObjects instead of the text prefab.
	/// </summary>
	public enum TextType
	{
		SectionTitle,
		Heading,
		Name,
		Copyright,
		Image
	}
	
	/// <summary>
	/// Touch tuning: drag speed is clamped to ±300 units per second, momentum starts only above 50,
	/// a drag starts only after 10 units of travel, and momentum decays at kAcceleration squared,
	/// which is 400 units per second per second.
	/// </summary>
	private const float kMaxSpeed = 300f;
	private const float kAutoMoveSpeedTrigger = 50f;
	private const float kMouvementTrigger = 10f;
	private const float kAcceleration = 20f;
	private const string SECTION_ELEMENT_TAG = "section";
	private const string TEXT_ELEMENT_TAG = "text";
	private const string TYPE_ELEMENT_TAG = "type";
	
    public string m_FileName = string.Empty;
	
	public float m_ScrollSpeed = 50.0f;
    public float m_SectionNameTextSize = 10.0f;
    public float m_HeadingTextSize = 10.0f;
    public float m_NameTextSize = 10.0f;
    public float m_CopyrightTextSize = 10.0f;
	
	private bool m_IsScrolling;
	/// <summary>
	/// Ring buffer of live line objects; the top and bottom indices wrap around it, so array order
	/// is not screen order once lines have been recycled.
	/// </summary>
	private GameObject[] m_CreditsComponents;
	private float m_BottomYClipLimit;
	private float m_TopYClipLimit;
	private float m_BottomYLimit;
	private float m_TopYLimit;
	private int m_CreditsComponentsTopIndex;
	private int m_CreditsComponentsBottomIndex;
	/// <summary>
	/// Index of the next m_CreditsInfoList entry that has not been shown yet.
	/// </summary>
	private int m_CreditsInfoNextIndex;
	private bool m_IsCreditsEnded;
	/// <summary>
	/// Count of live line objects that have not yet passed the top limit; the credits end when this
	/// reaches zero and no entries remain.
	/// </summary>
	private int m_NumCreditsComponentsLeftToScroll;
    private bool m_IsLoaded;
	
    public GameObject m_CreditsTextLineObj;
    public Transform m_TopLimitTransform;
    public Transform m_BottomLimitTransform;
	public Transform m_TopClipLimitTransform;
    public Transform m_BottomClipLimitTransform;
    public bool m_IsAutoScroll;
	public bool m_IsLooping;
	public Shader m_ClippingTextMeshShader;
	public Shader m_ClippingImageShader;
	public GameObject[] m_ImageObjects;

	// Touch sensibility
    public TouchHandler.Priority m_TouchPriority = TouchHandler.Priority.Interface6;
	private TouchableComponent m_TouchableComponent;
	private Vector2 m_LastTouchPosition;
	private bool m_IsDragging;
	private float m_DragSpeed;
	private float m_LastTouchTime;
	private bool m_IsAutoMoving;

    public Color m_TextColor = Color.white;
    protected OnCreditsOver m_OnCreditsOver;
	
    private List<CreditsInfo> m_CreditsInfoList = new List<CreditsInfo>();

    private string m_FilePath = string.Empty;
    /// <summary>
    /// Pool size; InitCreditsComponents lowers it to the list length when there are fewer entries.
    /// </summary>
    private int m_NumLinesToScroll = 100;

	protected void Awake()
	{
		// The clip limits are read only when their matching scroll-limit transform is set, so both
		// of a pair must be assigned together.
		if (m_BottomLimitTransform != null)
		{
		    m_BottomYLimit = m_BottomLimitTransform.position.y;
		    m_BottomYClipLimit = m_BottomClipLimitTransform.position.y;
		}
		if (m_TopLimitTransform != null)
		{
		    m_TopYLimit = m_TopLimitTransform.position.y;
		    m_TopYClipLimit = m_TopClipLimitTransform.position.y;
		}
		m_CreditsComponents = new GameObject[m_NumLinesToScroll];
        // Resources.Load takes this path relative to a Resources folder, with no file extension.
        m_FilePath = "XML/Credits/EN/" + m_FileName;
    }

	protected void Start()
	{
		m_TouchableComponent = new TouchableComponent(this, true);
		m_TouchableComponent.RegisterTouchComponent(m_TouchPriority);
		m_TouchableComponent.getTouchHandler().m_swallowsTouches = false;
	}

	protected void OnDestroy()
	{
		StopAllCoroutines();
        if (m_CreditsInfoList != null)
        {
            m_CreditsInfoList.Clear();
            m_CreditsInfoList = null;
        }
        if (m_CreditsComponents != null)
        {
            for (int i = 0; i < m_NumLinesToScroll; i++)
            {
                m_CreditsComponents[i] = null;
            }
            m_CreditsComponents = null;
        }
        m_OnCreditsOver = null;
        if(m_TouchableComponent != null)
        {
            m_TouchableComponent.UnregisterTouchComponent();
        }
    }
    
    protected virtual void Update()
    {
		// Momentum after a fling: speed moves toward zero by 400 times deltaTime each frame. For
		// example, 300 units per second at 60 fps loses about 6.7 per frame and stops after about
		// 0.75 s.
		if (m_IsAutoMoving)
		{
			float oldSpeed = m_DragSpeed;

			m_DragSpeed += (m_DragSpeed < 0 ? 1 : -1) * kAcceleration * kAcceleration * Time.deltaTime;

			// A sign change means zero was crossed this frame, so the motion stops instead of
			// reversing.
			if (m_DragSpeed * oldSpeed < 0)
			{
				// change direction around zero speed
				m_IsAutoMoving = false;
				m_DragSpeed = 0;


				// Resume normal scrolling
				if (m_IsAutoScroll)
				{
					StartCoroutine(ScrollCreditsCoroutine());
				}
			}
			else
				MoveWithDelta(Time.deltaTime * m_DragSpeed);
		}
    }

    /// <summary>
    /// Loads the file only on the first call, so looping restarts reuse the parsed list.
    /// </summary>
    public void StartCredits(OnCreditsOver creditsOverCallBack = null)
    {
        if (!m_IsLoaded)
        {
            LoadCredits();
        }
        m_IsCreditsEnded = false;
		m_IsScrolling = true;
        m_OnCreditsOver = creditsOverCallBack;
        InitCreditsComponents();
    }

	public void FlushCredits()
	{
		StopAllCoroutines();

		for (int i = 0; i < m_CreditsComponents.Length; ++i)
		{
			DestroyImmediate(m_CreditsComponents[i]);
			m_CreditsComponents[i] = null;
		}
	}
   
    private void InitCreditsComponents()
	{
		// With fewer entries than pool slots, the pool shrinks to the entry count and every entry
		// is created up front.
		if (m_CreditsInfoList.Count < m_NumLinesToScroll)
		{
			m_NumLinesToScroll = m_CreditsInfoList.Count;
		}
		m_CreditsComponentsTopIndex = 0;
        m_CreditsComponentsBottomIndex = m_NumLinesToScroll - 1;
		m_CreditsInfoNextIndex = m_NumLinesToScroll;
		m_NumCreditsComponentsLeftToScroll = m_NumLinesToScroll;

		// Auto-scroll starts the first line at the bottom limit so the text rises into view;
		// manual mode starts it at the top limit, already visible.
		float posY = m_IsAutoScroll ? m_BottomYLimit : m_TopYLimit;
		for (int i = 0; i < m_NumLinesToScroll; ++i)
		{
			InstantiateCreditsComponent(i, i);

			float textHeight = 0;
			float prevTextHeight = 0;
			
			BoxCollider currentBoxCollider = m_CreditsComponents[i].GetComponent<BoxCollider>();
			if (currentBoxCollider != null)
				textHeight = currentBoxCollider.bounds.size.y;
			
			if (i > 0)
			{
				BoxCollider prevBoxCollider = m_CreditsComponents[i - 1].GetComponent<BoxCollider>();
				if ( prevBoxCollider != null )
					prevTextHeight = prevBoxCollider.bounds.size.y;
				
				// Each line sits below the previous one by that line's collider height. A heading
				// also drops by its own height, so it gets extra space above it: with the previous
				// line at y 0 and height 2, a heading of height 3 lands at y -5.
				posY = m_CreditsComponents[i - 1].transform.position.y - prevTextHeight;
				
				if (m_CreditsInfoList[i].m_TextType == TextType.Heading)
					posY -= textHeight;
			}
			m_CreditsComponents[i].transform.position = new Vector3(m_CreditsComponents[i].transform.position.x,
																	posY,
					                                                m_CreditsComponents[i].transform.position.z);
		}
        if (m_IsAutoScroll)
        {
            StartCoroutine(ScrollCreditsCoroutine());
        }
    }

    /// <summary>
    /// Only the current top slot is tested each frame, so at most one line is recycled per frame.
    /// </summary>
    private IEnumerator ScrollCreditsCoroutine()
    {
		m_IsScrolling = true;
		while (m_IsScrolling) 
		{
			// Off Screen, reinstantiates with more lines
            if (m_CreditsComponents[m_CreditsComponentsTopIndex] != null)
			{
                // A line that rises past the top limit is destroyed, and its slot is reused for
                // the next unread entry.
                if (m_CreditsComponents[m_CreditsComponentsTopIndex].transform.position.y > m_TopYLimit)
				{
                    DestroyImmediate(m_CreditsComponents[m_CreditsComponentsTopIndex]);
					m_CreditsComponents[m_CreditsComponentsTopIndex] = null;
					m_NumCreditsComponentsLeftToScroll--;
					
					if (m_CreditsInfoNextIndex < m_CreditsInfoList.Count)
					{
						InstantiateCreditsComponent(m_CreditsComponentsTopIndex, m_CreditsInfoNextIndex);
						
						//get size for proper alignment
						float textHeight = 0;
						BoxCollider currentBoxCollider = m_CreditsComponents[m_CreditsComponentsTopIndex].GetComponent<BoxCollider>();
						if (currentBoxCollider != null)
                            textHeight = currentBoxCollider.bounds.size.y;

						// The new line goes below the current bottom line by 1.5 times its own
						// height and then becomes the new bottom, with its slot index stored in
						// m_CreditsComponentsBottomIndex.
						float posY = m_CreditsComponents[m_CreditsComponentsBottomIndex].transform.position.y;
						posY -= textHeight * 1.5f;

                        m_CreditsComponents[m_CreditsComponentsTopIndex].transform.position = new Vector3(m_CreditsComponents[m_CreditsComponentsTopIndex].transform.position.x,
						                                                                                 posY,
						                                                                                 m_CreditsComponents[m_CreditsComponentsTopIndex].transform.position.z);
						m_CreditsInfoNextIndex++;
						m_CreditsComponentsBottomIndex = m_CreditsComponentsTopIndex;
						// Cancels the decrement above, because a live line replaced the one
						// removed; the count only falls once the list is used up.
						m_NumCreditsComponentsLeftToScroll++;
					}
					
					m_CreditsComponentsTopIndex++;
					// Wraps the top index around the ring buffer, for example from 99 back to 0
					// with 100 slots.
					if (m_CreditsComponentsTopIndex >= m_NumLinesToScroll)
						m_CreditsComponentsTopIndex = 0;
				}
			}
			
			if (m_CreditsInfoNextIndex >= m_CreditsInfoList.Count
             && m_NumCreditsComponentsLeftToScroll == 0)
            {
				m_IsCreditsEnded = true;
                m_IsScrolling = false;
            }
            

            if (!m_IsCreditsEnded)
				MoveWithDelta(m_ScrollSpeed * Time.deltaTime);

            yield return null;
        }

        if (m_OnCreditsOver != null)
        {
            m_OnCreditsOver();
        }
        // Looping calls StartCredits again, which builds a fresh pool from the start of the list
        // with the same callback.
        if (m_IsLooping)
        {
            StartCredits(m_OnCreditsOver);
        }
        else
        {
            m_OnCreditsOver = null;
        }

    }

    /// <summary>
    /// Creates the object for one entry in the given slot and parents it at local zero; callers set
    /// the Y position afterwards using the collider height.
    /// </summary>
    private void InstantiateCreditsComponent(int aCreditsComponentIndex, int aCreditsInfoIndex)
    {
        TextType type = m_CreditsInfoList[aCreditsInfoIndex].m_TextType;

		bool isAnImage = false;

        switch(type)
        {
        case TextType.SectionTitle:
            m_CreditsComponents[aCreditsComponentIndex] = Instantiate(m_CreditsTextLineObj) as GameObject;
            m_CreditsComponents[aCreditsComponentIndex].GetComponent<TextMesh>().characterSize = m_SectionNameTextSize;
            break;
        case TextType.Heading:
            m_CreditsComponents[aCreditsComponentIndex] = Instantiate(m_CreditsTextLineObj) as GameObject;
            m_CreditsComponents[aCreditsComponentIndex].GetComponent<TextMesh>().characterSize = m_HeadingTextSize;
            break;
        case TextType.Name:
            m_CreditsComponents[aCreditsComponentIndex] = Instantiate(m_CreditsTextLineObj) as GameObject;
            m_CreditsComponents[aCreditsComponentIndex].GetComponent<TextMesh>().characterSize = m_NameTextSize;
            break;
        case TextType.Copyright:
            m_CreditsComponents[aCreditsComponentIndex] = Instantiate(m_CreditsTextLineObj) as GameObject;
            m_CreditsComponents[aCreditsComponentIndex].GetComponent<TextMesh>().characterSize = m_CopyrightTextSize;
            break;
		case TextType.Image:
			m_CreditsComponents[aCreditsComponentIndex] = Instantiate(m_ImageObjects[m_CreditsInfoList[aCreditsInfoIndex].m_ImageIndex]) as GameObject;
			isAnImage = true;
			break;
        }
		
		
        // Parenting keeps the lines in this object's local space, which MoveWithDelta changes.
        m_CreditsComponents[aCreditsComponentIndex].transform.parent = gameObject.transform;
        m_CreditsComponents[aCreditsComponentIndex].transform.localPosition = Vector3.zero;

		if (isAnImage)
		{
			// Images get a collider whose height is raised by 20%, which widens the spacing the
			// layout code computes from it.
			m_CreditsComponents[aCreditsComponentIndex].AddComponent<BoxCollider>();

			Vector3 colliderSize = m_CreditsComponents[aCreditsComponentIndex].GetComponent<BoxCollider>().size;
			m_CreditsComponents[aCreditsComponentIndex].GetComponent<BoxCollider>().size = new Vector3(colliderSize.x, colliderSize.y * 1.2f, colliderSize.z);

			m_CreditsComponents[aCreditsComponentIndex].GetComponent<Renderer>().material.shader = m_ClippingImageShader;
		}
		else
		{
			// The text is set before the collider is added, and the layout reads the collider's
			// bounds as the line height.
			m_CreditsComponents[aCreditsComponentIndex].GetComponent<Renderer>().material.color = m_TextColor;
			m_CreditsComponents[aCreditsComponentIndex].GetComponent<TextMesh>().text = m_CreditsInfoList[aCreditsInfoIndex].m_Text;
			m_CreditsComponents[aCreditsComponentIndex].AddComponent<BoxCollider>();
			m_CreditsComponents[aCreditsComponentIndex].GetComponent<Renderer>().material.shader = m_ClippingTextMeshShader;
		}
		
        m_CreditsComponents[aCreditsComponentIndex].layer = gameObject.layer;
        
        // The clipping shaders get the world-space clip limits so lines fade or cut at the edges
        // instead of popping.
        m_CreditsComponents[aCreditsComponentIndex].GetComponent<Renderer>().material.SetFloat("_PositionTop", m_TopYClipLimit);
        m_CreditsComponents[aCreditsComponentIndex].GetComponent<Renderer>().material.SetFloat("_PositionBottom", m_BottomYClipLimit);
    }

    private void LoadCredits()
	{
        // Set before loading, so a missing resource is not looked up again; the list then stays
        // empty and no lines are shown.
        m_IsLoaded = true;

        // Load credits from the configured file in the XML folder
        TextAsset creditsTextAsset = Resources.Load(m_FilePath) as TextAsset;

        if (creditsTextAsset != null)
        {
            SecurityParser securityParser = new SecurityParser();
            securityParser.LoadXml(creditsTextAsset.text);
            SecurityElement securityElement = securityParser.ToXml();
            ArrayList sectionElementList = securityElement.GetElementsByTagName(SECTION_ELEMENT_TAG);

            // When the file has section elements, each is read in document order; otherwise the
            // root's own children are read as a single section.
            if (sectionElementList != null && sectionElementList.Count > 0)
            {
                foreach (SecurityElement sectionElement in sectionElementList)
                {
                    LoadSection(sectionElement);
                }
            }
            else
            {
                LoadSection(securityElement);
            }
        }
	}

    private void LoadSection(SecurityElement root)
    {
        // Only children tagged text are used; other child elements are ignored.
        if (root.Children == null)
            return;
        foreach (SecurityElement element in root.Children)
        {
            if (element.Tag.Equals(TEXT_ELEMENT_TAG))
            {
                string textType = element.Attribute(TYPE_ELEMENT_TAG);
                CreditsInfo tempCredit = new CreditsInfo();
                // Any type attribute not listed below, or none at all, falls back to Name.
                TextType type = TextType.Name;

                switch (textType)
                {
                case "sectionTitle":
                    type = TextType.SectionTitle;
                    break;
                case "heading":
                    type = TextType.Heading;
                    break;
                case "copyright":
                    type = TextType.Copyright;
                    break;
				case "image":
					type = TextType.Image;
					break;
                }

				if (type == TextType.Image)
				{
					// The element text of an image entry is parsed as an index into
					// m_ImageObjects; int.Parse throws on text that is not a number.
					tempCredit.AddImage(int.Parse(element.Text));
					this.m_CreditsInfoList.Add(tempCredit);
				}
				else
				{
					tempCredit.AddText(element.Text, type);
					this.m_CreditsInfoList.Add(tempCredit);
				}
                
            }
        }
    }

    /// <summary>
    /// Debug helper that writes every parsed entry's type and text to the Unity console.
    /// </summary>
    private void ConsoleLog()
    {
        foreach (CreditsInfo info in m_CreditsInfoList)
        {
            Debug.Log("-----------------------------------------------");
            Debug.Log("|----- Type: " + info.m_TextType);
            Debug.Log("|------- Text : " + info.m_Text);
            Debug.Log("-----------------------------------------------");
        }
    }
	
	/// <summary>
	/// Positive delta moves every live line up in local space; null slots from recycling are
	/// skipped.
	/// </summary>
	private void MoveWithDelta(float delta)
	{
        foreach (GameObject obj in m_CreditsComponents)
		{
			if(obj != null )
            {
                obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y + delta, obj.transform.localPosition.z);
            }
		}
	}

    #region ITouchable implementation
    public bool OnTouchBegan(TouchEvent evt)
    {
		// Touching stops the auto-scroll coroutine and any momentum, so the content stays still
		// under the finger.
		StopAllCoroutines();
		m_IsScrolling = false;
        m_LastTouchPosition = evt.position;
			
		m_IsDragging = false;
		m_IsAutoMoving = false;
		m_DragSpeed = 0;
	
		return true;
    }

    public void OnTouchMoved(TouchEvent evt)
    {
		float deltaY = 0.0f;
		// The anchor position is only updated once dragging has started, so before that deltaY
		// measures the total travel since the touch began.
		deltaY = evt.position.y - m_LastTouchPosition.y;
			
		if (HardwareManager.Instance.IsRunning4xResolution())
		{
			// Even on screens with 4X, this needs to stay at 2X. Otherwise swipe sensitivity gets doubled.
			deltaY /= 2.0f;
		}

		// Drag speed is the distance moved over the time since the last move, clamped to ±300. For
		// example, 10 units in 0.02 s gives 500, which is clamped to 300.
		if (m_IsDragging)
		{
			m_DragSpeed = deltaY / (Time.time - m_LastTouchTime);
			if (Mathf.Abs(m_DragSpeed) > kMaxSpeed)
			{
				if (m_DragSpeed > kMaxSpeed)
					m_DragSpeed = kMaxSpeed;
				else 
					m_DragSpeed = -kMaxSpeed;
			}
	    		
			m_LastTouchPosition = evt.position;
			m_LastTouchTime = Time.time;

	    	MoveWithDelta(deltaY);
		}
		else if (Mathf.Abs(deltaY) > kMouvementTrigger)
		{
			// Crossing the 10-unit threshold only sets the anchor and start time; the content
			// begins moving on the next move event.
			m_IsDragging = true;
			m_LastTouchPosition = evt.position;
			m_LastTouchTime = Time.time;
			
			m_DragSpeed = 0;
		}
    }

    public void OnTouchEnded(TouchEvent evt)
    {
		// A fast release hands the motion to the momentum code in Update, which resumes
		// auto-scroll when it stops; a slow release resumes auto-scroll at once.
		if (Mathf.Abs(m_DragSpeed) > kAutoMoveSpeedTrigger)
		{
			m_IsAutoMoving = true;
		}
		else if (m_IsAutoScroll)
		{
			StartCoroutine(ScrollCreditsCoroutine());
		}
		m_IsDragging = false;
    }
    #endregion

	/// <summary>
	/// Called once each time the credits finish, before a looping restart.
	/// </summary>
	public delegate void OnCreditsOver();
}
