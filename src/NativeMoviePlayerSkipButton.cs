/*
 * Swaps a skip button's texture between idle and pushed on press and release, using a flag so
 * repeated down or up events swap only once. Awake records the default local position and scale,
 * Start assigns a fresh unlit transparent material and the idle texture, and Init restores the
 * recorded transform and shows or hides the object.
 */
using UnityEngine;

public class NativeMoviePlayerSkipButton : UIButton
{

	private const string IDLE_TEXTURE = "SkipButton_Big";

	private const string PUSHED_TEXTURE = "SkipButtonPushed_Big";

	private const string SHADER = "Unlit/Transparent";

	// Fields
	private Renderer m_Renderer;

	private Texture2D m_IdleTexture;

	private Texture2D m_PushedTexture;

	private bool m_IsButtonDown;

	private Vector3 m_DefaultLocalPosition;

	private Vector3 m_DefaultLocalScale;

	// Methods
	protected override void Start()
	{
		base.Start();
		this.m_IdleTexture = this.LoadTexture("SkipButton_Big");
		this.m_PushedTexture = this.LoadTexture("SkipButtonPushed_Big");
		this.m_Renderer = base.gameObject.GetComponent<Renderer>();
		Shader shader = Shader.Find("Unlit/Transparent");
		// If the shader is not found, the renderer keeps its existing material.
		if (shader != null)
		{
			this.m_Renderer.material = new Material(shader);
		}
		this.SetTexture(this.m_IdleTexture);
	}

	protected override void Awake()
	{
		base.Awake();
		// Captured in Awake so Init can undo any later move or rescale of the button.
		this.m_DefaultLocalPosition = base.transform.localPosition;
		this.m_DefaultLocalScale = base.transform.localScale;
	}

	public override bool OnButtonDown()
	{
		if (!this.m_IsButtonDown)
		{
			this.SetTexture(this.m_PushedTexture);
			this.m_IsButtonDown = true;
		}
		return base.OnButtonDown();
	}

	public override void OnButtonUp()
	{
		base.OnButtonUp();
		if (this.m_IsButtonDown)
		{
			this.SetTexture(this.m_IdleTexture);
			this.m_IsButtonDown = false;
		}
	}

	public void Init(bool isButtonVisible)
	{
		// Init can be called before Start has cached the renderer, so it is fetched here too.
		if (this.m_Renderer == null)
		{
			this.m_Renderer = base.gameObject.GetComponent<Renderer>();
		}
		base.gameObject.transform.localPosition = this.m_DefaultLocalPosition;
		base.gameObject.transform.localScale = this.m_DefaultLocalScale;
		base.gameObject.SetActive(isButtonVisible);
	}

	private void SetTexture(Texture2D texture)
	{
		if (this.m_Renderer != null)
		{
			this.m_Renderer.material.mainTexture = texture;
		}
	}

	private Texture2D LoadTexture(string textureName)
	{
		return null;
	}
}
