/*
 * A NailCanvas that sends each stroke to an evaluation component, plays a looping drawing sound
 * while the player paints, and notifies the preview window when a stroke ends. Touch began and
 * moved start or restart a short timer whose done callback stops the loop, so the sound stops when
 * the finger rests. Glitter or polish sounds and feedback are chosen by whether m_ColorID contains
 * "Glitter". Callers switch the brush spacing between colour and glitter modes, and Awake sets
 * glitter spacing.
 */
using TelraTia.Drawing;
using UnityEngine;

public class GlitterCanvas : NailCanvas
{
	public const int BRUSH_PIXEL_STEP_COLORS = 3;
	public const int BRUSH_PIXEL_STEP_GLITTER = 35;
	                                           
	private const string LOOPING_DRAWING_SFX = "LoopingDrawSFX";
	private const float TIME_FOR_AUDIO_LOOP_TO_STOP = 0.1f;


	public TextAsset m_ColorsVertexShaderSource = null;
	public TextAsset m_ColorsFragmentShaderSource = null;
	public TextAsset m_GlitterVertexShaderSource = null;
	public TextAsset m_GlitterFragmentShaderSource = null;

	public NorleRiaCanvasEvaluation m_Evaluation = null;

	public string m_ColorID = string.Empty;
	private Vector3 m_LastTouchPosition = Vector3.zero;

	public AudioClip m_StartGlitterDrawAudio = null;
	public AudioClip m_LoopGlitterDrawAudio = null;
	public AudioClip m_EndGlitterDrawAudio = null;
	public AudioClip m_LoopDrawAudio = null;

	private Timer m_SFXAudioLoopTimer = null;

	protected override void Awake()
	{
		base.Awake();
		m_BrushPixelStep = BRUSH_PIXEL_STEP_GLITTER;

		// OnDestroy unsubscribes and stops this timer.
		m_SFXAudioLoopTimer = new Timer(TIME_FOR_AUDIO_LOOP_TO_STOP, false);
		m_SFXAudioLoopTimer.m_OnDone += TimerStopLoopingSFX;
	}

	protected override void Start()
	{
		base.Start();
		if(m_Evaluation != null)
		{
			m_Evaluation.RegisterObserver(this);
		}
	}

	/// <summary>
	/// The stop timer only advances here, so its countdown is frozen while the game is paused.
	/// </summary>
	protected virtual void Update()
	{
		if(PauseManager.Instance.IsPaused)
		{
			return;
		}
		
		if( m_SFXAudioLoopTimer != null )
		{
			m_SFXAudioLoopTimer.Update();
		}
	}

	/// <summary>
	/// Undoes the evaluation subscription made in Start and the preview-window registration made
	/// lazily in CheckRegisteredObserver, then stops the sound loop and detaches the timer.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();

		if(m_Evaluation != null)
		{
			m_Evaluation.UnregisterObserver(this);
		}
		m_Evaluation = null;
		
		if(!PersistantObjectManager.IsInstanceNull)
		{
			UnregisterObserver(PersistantObjectManager.Instance.PreviewWindow);
		}

		if(!AudioManager.IsInstanceNull)
		{
			AudioManager.Instance.StopLoopingSFX(LOOPING_DRAWING_SFX, true);
		}

		if( m_SFXAudioLoopTimer != null )
		{
			m_SFXAudioLoopTimer.m_OnDone -= TimerStopLoopingSFX;
			m_SFXAudioLoopTimer.Stop();
			m_SFXAudioLoopTimer = null;
		}
	}

	public override bool OnTouchBegan(TouchEvent evt)
	{
		Vector3 touchScreenPosition = new Vector3(evt.position.x, evt.position.y, 0.0f);
		Vector3 touchWorldPosition = CameraManager.Instance.MainCamera.ScreenToWorldPoint(touchScreenPosition);
		// Stored before UpdateCanvasEvaluation, so the first test on touch down is a zero-length
		// segment at the touch point.
		m_LastTouchPosition = touchWorldPosition;

		if(m_Evaluation != null)
		{
			UpdateCanvasEvaluation(evt.position);
		}

		// Erase mode plays no drawing sound.
		if( m_BrushMode != TelraTia.Drawing.Canvas.eBrushMode.ERASE )
		{
			if( m_ColorID.Contains("Glitter") )
			{
				AudioManager.Instance.PlayLoopingSFX(LOOPING_DRAWING_SFX, m_StartGlitterDrawAudio, m_LoopGlitterDrawAudio, m_EndGlitterDrawAudio, 1.0f, true);
			}
			else
			{
				AudioManager.Instance.PlayLoopingSFX(LOOPING_DRAWING_SFX, m_LoopDrawAudio, 1.0f, true);
			}
			m_SFXAudioLoopTimer.Start();
		}

		return base.OnTouchBegan(evt);
	}

	public override void OnTouchMoved(TouchEvent evt)
	{
		base.OnTouchMoved(evt);
		if(m_Evaluation != null)
		{
			UpdateCanvasEvaluation(evt.position);
		}

		if( m_BrushMode != TelraTia.Drawing.Canvas.eBrushMode.ERASE )
		{
			// A running timer means the loop is still playing, so it only gets more time.
			// Otherwise the timer has already stopped the loop, and the loop starts again.
			if( m_SFXAudioLoopTimer.IsStarted )
			{
				m_SFXAudioLoopTimer.Restart();
			}
			else
			{
				if( m_ColorID.Contains("Glitter") )
				{
					AudioManager.Instance.PlayLoopingSFX(LOOPING_DRAWING_SFX, m_StartGlitterDrawAudio, m_LoopGlitterDrawAudio, m_EndGlitterDrawAudio, 1.0f, true);
				}
				else
				{
					AudioManager.Instance.PlayLoopingSFX(LOOPING_DRAWING_SFX, m_LoopDrawAudio, 1.0f, true);
				}
				m_SFXAudioLoopTimer.Start();
			}
		}
	}

	public override void OnTouchEnded(TouchEvent evt)
	{
		base.OnTouchEnded(evt);

		// The timer is stopped even in erase mode. Feedback is sent only if a preview window
		// exists to register.
		if( m_BrushMode != TelraTia.Drawing.Canvas.eBrushMode.ERASE )
		{
			AudioManager.Instance.StopLoopingSFX(LOOPING_DRAWING_SFX, false);
		}
		m_SFXAudioLoopTimer.Stop();

		if(CheckRegisteredObserver())
		{
			if( m_ColorID.Contains("Glitter") )
			{
				NotifyObservers(new ProgressFeedbackIcon.FeedbackData(m_ColorID, GameEnums.eNailViewActivity.GLITTER, GameEnums.eNailActivityChange.POLISH_COVERAGE, null));
			}
			else 
			{
				NotifyObservers(new ProgressFeedbackIcon.FeedbackData(m_ColorID, GameEnums.eNailViewActivity.POLISH, GameEnums.eNailActivityChange.POLISH_COVERAGE, null));
			}
		}
	}

	public void SetColorsModeBrushPixelStep()
	{
		m_BrushPixelStep = BRUSH_PIXEL_STEP_COLORS;
	}

	public void SetGlitterModeBrushPixelStep()
	{
		m_BrushPixelStep = BRUSH_PIXEL_STEP_GLITTER;
	}

	/// <summary>
	/// start and end are canvas coordinates. Offsetting them from the renderer's lower-left corner
	/// (position minus extents) turns them into world points for the NorleRiaCanvasEvaluation on
	/// this GameObject, which is looked up here separately from m_Evaluation.
	/// </summary>
	public override void RenderLine(Vector2 start, Vector2 end)
	{
		base.RenderLine(start, end);
		if(gameObject.GetComponent<NorleRiaCanvasEvaluation>() != null)
		{
			Vector3 startPos = m_Renderer.transform.position - m_Renderer.bounds.extents + new Vector3(start.x, start.y);
			Vector3 endPos = m_Renderer.transform.position - m_Renderer.bounds.extents + new Vector3(end.x, end.y);
			gameObject.GetComponent<NorleRiaCanvasEvaluation>().TestHits(startPos, endPos, m_ColorID);
		}
	}

	/// <summary>
	/// Paints horizontal lines half a scaled brush width apart with a step of 20, then restores the
	/// previous step. For a brush width of 64 at scale 1 on a 256-pixel canvas, the rows fall at y
	/// 32, 64 and so on up to 224. Each line starts at a random x from -85 to 0 and ends at width
	/// minus that x, so it runs past both edges by the same amount. Lines pass through the
	/// RenderLine override, so any evaluation is updated too.
	/// </summary>
	public void FillCanvas()
	{
		int prevPixelBrushStepValue = m_BrushPixelStep;
		m_BrushPixelStep = 20;
		float renderingHeight = m_BrushTexture.width * m_BrushScale * 0.5f;

		Vector2 rStart;
		Vector2 rStop;

		float rXValue = 0.0f;
		for(float rIndex = renderingHeight; rIndex < CanvasTexture.height; rIndex += renderingHeight)
		{
			rXValue = Random.Range(-85.0f, 0.0f);
			rStart = new Vector2(rXValue, rIndex);
			rStop = new Vector2(CanvasTexture.width - rXValue, rIndex);
			RenderLine(rStart, rStop);
		}

		m_BrushPixelStep = prevPixelBrushStepValue;
	}

	private void TimerStopLoopingSFX()
	{
		AudioManager.Instance.StopLoopingSFX(LOOPING_DRAWING_SFX, false);
	}

	private bool CheckRegisteredObserver()
	{
		if(PersistantObjectManager.Instance.PreviewWindow == null)
		{
			return false;
		}
		
		RegisterObserver(PersistantObjectManager.Instance.PreviewWindow);
		return true;
	}

	/// <summary>
	/// Does nothing without a colour id. It tests the segment from the current touch point back to
	/// the previous one, then makes the current point the previous one.
	/// </summary>
	private void UpdateCanvasEvaluation(Vector2 touchPosition)
	{
		if(m_Evaluation != null && !string.IsNullOrEmpty(m_ColorID))
		{
			Vector3 touchScreenPosition = new Vector3(touchPosition.x, touchPosition.y, 0.0f);
			Vector3 touchWorldPosition = CameraManager.Instance.MainCamera.ScreenToWorldPoint(touchScreenPosition);
			m_Evaluation.TestHits(touchWorldPosition, m_LastTouchPosition, m_ColorID);
			m_LastTouchPosition = touchWorldPosition;
		}
	}
}
