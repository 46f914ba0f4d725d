/*
 * Reads the flow XML once into three maps (view to scene name, global actions, per-view actions)
 * and then drives views with coroutines. TriggerAction looks an action up on the stacked views
 * from the top down, then among the global ones. An action with no view closes the top popup; any
 * other action opens its view after closing the views it replaces. Each transition sets m_IsBusy
 * and EndTransition clears it, while actions triggered meanwhile are queued and replayed by
 * Update. m_ViewStack holds a ViewNode per open view with its key, scene, view object and
 * parameters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security;
using Mono.Xml;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Runs the flow of views: the actions of the flow XML open views through their scenes (popups are
/// loaded additively and stacked), CLOSE unstacks the top popup and gives the focus back to the view below.
/// An action triggered while a transition runs waits for it to end.
/// </summary>
public class FlowManager : SingletonComponent<FlowManager>
{
	#region Constants
	/// <summary>
	/// Resources path of the flow XML, without extension; m_FlowPath starts from it.
	/// </summary>
	private const string DEFAULT_FLOW_PATH = "XML/Flow";
	private const string VIEW_TAG = "view";
	private const string ACTION_TAG = "action";
	private const string KEY_ATTRIBUTE = "key";
	private const string SCENE_ATTRIBUTE = "scene";
	private const string START_ATTRIBUTE = "start";
	/// <summary>
	/// The key the Escape key triggers; it closes a popup only if the flow defines it as an action
	/// with no view.
	/// </summary>
	private const string CLOSE_ACTION_KEY = "CLOSE";

	// Longest wait for an opening or closing sequence before the flow moves on without it.
	private const float MAX_SEQUENCE_TIME = 10.0f;
	#endregion

	#region Member variables
	[SerializeField]
	private string m_FlowPath = DEFAULT_FLOW_PATH;

	private bool m_IsFlowLoaded;
	private string m_StartActionKey;
	/// <summary>
	/// View key to scene name; a view with no scene attribute maps to a scene named like its key.
	/// </summary>
	private Dictionary<string, string> m_ViewScenes = new Dictionary<string, string>();
	private Dictionary<string, ActionNode> m_Actions = new Dictionary<string, ActionNode>();
	/// <summary>
	/// Actions reachable only while that view is on the stack; views declaring none get no entry.
	/// </summary>
	private Dictionary<string, Dictionary<string, ActionNode>> m_ViewActions = new Dictionary<string, Dictionary<string, ActionNode>>();

	/// <summary>
	/// Last element is the top; popups sit above the full view they were opened over.
	/// </summary>
	private List<ViewNode> m_ViewStack = new List<ViewNode>();
	/// <summary>
	/// Each entry replays TriggerAction with the arguments it was first given.
	/// </summary>
	private List<Action> m_PendingActions = new List<Action>();
	private string m_LastActiveViewKey = string.Empty;
	private bool m_IsBusy;
	private bool m_IsAndroidBackButtonEnabled = true;
	#endregion

	#region Properties
	/// <summary>The view on top of the stack (null while it loads or when its scene had none).</summary>
	public View CurrentView
	{
		get
		{
			ViewNode node = CurrentViewNode;
			return (node != null) ? node.View : null;
		}
	}

	public ViewNode CurrentViewNode
	{
		get { return (m_ViewStack.Count > 0) ? m_ViewStack[m_ViewStack.Count - 1] : null; }
	}

	/// <summary>The key of the view that was current before the current one.</summary>
	public string LastActiveViewKey
	{
		get { return m_LastActiveViewKey; }
	}

	/// <summary>True while a transition (loading, opening or closing a view) runs.</summary>
	public bool IsBusy
	{
		get { return m_IsBusy; }
	}

	public bool IsAndroidBackButtonEnabled
	{
		get { return m_IsAndroidBackButtonEnabled; }
		set { m_IsAndroidBackButtonEnabled = value; }
	}
	#endregion

	#region SingletonComponent
	protected override void Initialize()
	{
		base.Initialize();

		// The flow outlives the scenes of its views.
		DontDestroyOnLoad(transform.root.gameObject);

		// LaunchFromScene and TriggerAction also load the flow on demand, so it is read here only
		// if neither has already done so.
		if (!m_IsFlowLoaded)
		{
			LoadFlow();
		}
	}

	public override void Clear()
	{
		m_ViewStack.Clear();
		m_PendingActions.Clear();
		m_IsBusy = false;

		base.Clear();
	}
	#endregion

	#region MonoBehaviour functions
	private void Update()
	{
		// Queued actions run oldest first, and the loop stops as soon as one starts a transition.
		// With three queued opens, the first sets m_IsBusy and the other two wait for a later
		// frame.
		while (!m_IsBusy && m_PendingActions.Count > 0)
		{
			Action pendingAction = m_PendingActions[0];
			m_PendingActions.RemoveAt(0);
			pendingAction();
		}

		// The back key only closes a top popup, and only between transitions; on a full view it
		// does nothing.
		if (!m_IsBusy && m_IsAndroidBackButtonEnabled && Input.GetKeyDown(KeyCode.Escape))
		{
			ViewNode node = CurrentViewNode;
			if (node != null && node.Popup)
			{
				TriggerAction(CLOSE_ACTION_KEY);
			}
		}
	}
	#endregion

	#region Public functions
	/// <summary>Starts the flow from a scene: the view already in it, or else (when asked) the start action of the flow.</summary>
	public void LaunchFromScene(Scene scene, bool triggerStartAction)
	{
		if (!m_IsFlowLoaded)
		{
			LoadFlow();
		}

		View launchView = null;
		foreach (View view in FindObjectsOfType<View>())
		{
			if (view.gameObject.scene == scene && !IsOnTheStack(view))
			{
				launchView = view;
				break;
			}
		}

		if (launchView != null)
		{
			// A view without a key takes the key of the flow view whose scene is this scene, else
			// the scene name itself.
			string viewKey = string.IsNullOrEmpty(launchView.Key) ? GetViewKeyOfScene(scene.name) : launchView.Key;
			ViewNode node = new ViewNode(viewKey, scene.name, false);
			node.Scene = scene;
			node.OwnsScene = true;
			node.View = launchView;

			// An action with an empty key, used only so BuildParameters gives the launched view
			// its FROM parameter.
			ActionNode launchAction = new ActionNode(string.Empty, viewKey, false, false, false, true, true, false, false);
			string fromViewKey = (CurrentViewNode != null) ? CurrentViewNode.Key : string.Empty;
			node.Parameters = BuildParameters(launchAction, null, fromViewKey);

			m_ViewStack.Add(node);
			m_LastActiveViewKey = fromViewKey;
			// Busy is set before the coroutine starts, so any action triggered during the opening
			// is queued.
			m_IsBusy = true;
			StartCoroutine(OpenNodeRoutine(node, fromViewKey, null));
		}
		else if (triggerStartAction)
		{
			if (string.IsNullOrEmpty(m_StartActionKey))
			{
				Debug.LogWarning("FlowManager: the flow " + m_FlowPath + " has no start action.");
			}
			else
			{
				TriggerAction(m_StartActionKey);
			}
		}
	}

	/// <summary>
	/// Triggers an action of the flow. Returns false when the flow doesn't know the action (or there is no popup to close);
	/// an action triggered during a transition runs when it ends.
	/// </summary>
	public bool TriggerAction(string actionKey, Dictionary<string, object> parameters = null, Action<View> callback = null, LoadSceneMode mode = LoadSceneMode.Single)
	{
		if (!m_IsFlowLoaded)
		{
			LoadFlow();
		}

		// The key must exist somewhere in the flow, globally or under any view, before it is
		// queued; whether the current stack can reach it is checked by FindAction only when it
		// actually runs.
		if (string.IsNullOrEmpty(actionKey) || !IsActionDefined(actionKey))
		{
			Debug.LogWarning("FlowManager: the action \"" + actionKey + "\" is not in the flow.");
			return false;
		}

		if (m_IsBusy)
		{
			// The caller gets true even though, once replayed, the action may turn out unavailable
			// from the views then stacked.
			m_PendingActions.Add(() => TriggerAction(actionKey, parameters, callback, mode));
			return true;
		}

		ActionNode action = FindAction(actionKey);
		if (action == null)
		{
			Debug.LogWarning("FlowManager: the action \"" + actionKey + "\" is not available from the view " + GetCurrentViewKey() + ".");
			return false;
		}

		// An action with no view closes the top popup.
		if (string.IsNullOrEmpty(action.View))
		{
			ViewNode popup = CurrentViewNode;
			if (popup == null || !popup.Popup)
			{
				Debug.LogWarning("FlowManager: the action \"" + actionKey + "\" has no popup to close.");
				return false;
			}

			m_IsBusy = true;
			StartCoroutine(CloseRoutine(action, parameters, callback));
		}
		else
		{
			m_IsBusy = true;
			StartCoroutine(OpenRoutine(action, parameters, callback, mode));
		}

		return true;
	}

	public bool IsViewOnTheStack(string viewKey)
	{
		return m_ViewStack.Exists(node => node.Key == viewKey);
	}
	#endregion

	#region Transitions
	private IEnumerator OpenRoutine(ActionNode action, Dictionary<string, object> parameters, Action<View> callback, LoadSceneMode mode)
	{
		ViewNode previous = CurrentViewNode;
		string fromViewKey = GetCurrentViewKey();

		// The views this action replaces, top first.
		List<ViewNode> closingNodes = new List<ViewNode>();
		// Views that close: a full-view action replaces the whole stack. UnstackAllPopup closes
		// every popup above the top full view; for [Home, P1, P2] it closes P2 then P1 and keeps
		// Home. UnstackPreviousPopup closes only a popup on top; otherwise the new popup simply
		// stacks.
		if (!action.Popup)
		{
			for (int i = m_ViewStack.Count - 1; i >= 0; --i)
			{
				closingNodes.Add(m_ViewStack[i]);
			}
		}
		else if (action.UnstackAllPopup)
		{
			for (int i = m_ViewStack.Count - 1; i >= 0 && m_ViewStack[i].Popup; --i)
			{
				closingNodes.Add(m_ViewStack[i]);
			}
		}
		else if (action.UnstackPreviousPopup && previous != null && previous.Popup)
		{
			closingNodes.Add(previous);
		}

		foreach (ViewNode closingNode in closingNodes)
		{
			// Nodes leave the stack before they close, so CloseNodeRoutine's shared-scene test and
			// CurrentViewNode already see the new stack.
			m_ViewStack.Remove(closingNode);
		}

		ViewNode below = CurrentViewNode;
		ViewNode node = new ViewNode(action.View, GetSceneName(action.View), action.Popup);
		node.Parameters = BuildParameters(action, parameters, fromViewKey);
		m_ViewStack.Add(node);
		m_LastActiveViewKey = fromViewKey;

		// After a full-view action the stack is empty here, so no view loses focus.
		if (below != null && below.View != null)
		{
			SafeCall(below.View.LoseFocus);
		}

		foreach (ViewNode closingNode in closingNodes)
		{
			// Closing views run one after another, top first, each with its own copy of the new
			// view's parameters.
			yield return CloseNodeRoutine(closingNode, new Dictionary<string, object>(node.Parameters));
		}

		// Load the view's scene and find the view in it.
		AsyncOperation operation = SceneManager.LoadSceneAsync(node.SceneName, action.Popup ? LoadSceneMode.Additive : mode);
		if (operation != null)
		{
			yield return operation;
		}
		yield return null;

		node.Scene = FindLoadedScene(node.SceneName);
		// Only a scene found by name is owned; a view found elsewhere is later destroyed instead
		// of having its scene unloaded.
		node.OwnsScene = node.Scene.IsValid();
		node.View = FindView(node.Key, node.Scene);

		// The node stays on the stack with no view, and the callback receives null.
		if (node.View == null)
		{
			Debug.LogWarning("FlowManager: no view \"" + node.Key + "\" found in the scene \"" + node.SceneName + "\" (action \"" + action.Key + "\").");
			EndTransition(callback, null);
			yield break;
		}

		yield return OpenNodeRoutine(node, fromViewKey, callback);
	}

	private IEnumerator OpenNodeRoutine(ViewNode node, string fromViewKey, Action<View> callback)
	{
		View view = node.View;
		view.Key = node.Key;
		view.FromViewKey = fromViewKey;

		// If Open throws, the wait is skipped. Otherwise it waits until the view is opened or
		// closed or ten real-time seconds pass; real time is used, so a zero timeScale cannot
		// stall it.
		if (SafeCall(() => view.Open(new Dictionary<string, object>(node.Parameters))))
		{
			float startTime = Time.realtimeSinceStartup;
			while (view != null && !view.IsOpened && !view.IsClosed)
			{
				if (Time.realtimeSinceStartup - startTime > MAX_SEQUENCE_TIME)
				{
					Debug.LogWarning("FlowManager: the view \"" + node.Key + "\" didn't finish opening.");
					break;
				}
				yield return null;
			}
		}

		EndTransition(callback, view);
	}

	private IEnumerator CloseRoutine(ActionNode action, Dictionary<string, object> parameters, Action<View> callback)
	{
		ViewNode popup = CurrentViewNode;
		// Unless the caller sets FROM, the close parameters carry the popup's key as FROM.
		Dictionary<string, object> closeParameters = BuildParameters(action, parameters, popup.Key);

		m_ViewStack.Remove(popup);
		m_LastActiveViewKey = popup.Key;

		yield return CloseNodeRoutine(popup, closeParameters);

		ViewNode below = CurrentViewNode;
		if (below != null && below.View != null)
		{
			// The view now on top regains focus with a copy of the same parameters the popup was
			// closed with.
			SafeCall(() => below.View.GainFocus(new Dictionary<string, object>(closeParameters)));
		}

		EndTransition(callback, CurrentView);
	}

	private IEnumerator CloseNodeRoutine(ViewNode node, Dictionary<string, object> parameters)
	{
		View view = node.View;
		if (view != null && !view.IsClosed)
		{
			if (SafeCall(() => view.CloseView(parameters)))
			{
				float startTime = Time.realtimeSinceStartup;
				while (view != null && !view.IsClosed)
				{
					if (Time.realtimeSinceStartup - startTime > MAX_SEQUENCE_TIME)
					{
						Debug.LogWarning("FlowManager: the view \"" + node.Key + "\" didn't finish closing.");
						break;
					}
					yield return null;
				}
			}
		}

		// The closing view's scene goes unless another view of the stack lives in it.
		if (node.OwnsScene && node.Scene.isLoaded && !m_ViewStack.Exists(other => other.Scene == node.Scene))
		{
			SceneManager.UnloadSceneAsync(node.Scene);
		}
		else if (view != null)
		{
			// A view whose scene is kept, because it is shared with a stacked view or not owned,
			// loses only its GameObject.
			Destroy(view.gameObject);
		}
	}

	private void EndTransition(Action<View> callback, View view)
	{
		// The flag is cleared before the callback, so the callback can trigger another action at
		// once instead of queueing it.
		m_IsBusy = false;

		if (callback != null)
		{
			SafeCall(() => callback(view));
		}
	}
	#endregion

	#region Private functions
	private void LoadFlow()
	{
		// The flag is set first, so a missing or unreadable XML is not read again on each call;
		// the flow then stays empty and every action is reported as undefined.
		m_IsFlowLoaded = true;
		m_StartActionKey = null;
		m_ViewScenes.Clear();
		m_Actions.Clear();
		m_ViewActions.Clear();

		TextAsset flowXML = Resources.Load<TextAsset>(m_FlowPath);
		if (flowXML == null)
		{
			Debug.LogError("FlowManager: the flow XML " + m_FlowPath + " doesn't exist.");
			return;
		}

		try
		{
			SecurityParser parser = new SecurityParser();
			parser.LoadXml(flowXML.text);
			SecurityElement root = parser.ToXml();

			foreach (SecurityElement viewElement in root.GetElementsByTagName(VIEW_TAG))
			{
				string viewKey = viewElement.Attribute(KEY_ATTRIBUTE);
				if (string.IsNullOrEmpty(viewKey))
				{
					continue;
				}

				m_ViewScenes[viewKey] = viewElement.TryParseAttribute(SCENE_ATTRIBUTE, viewKey);

				Dictionary<string, ActionNode> viewActions = new Dictionary<string, ActionNode>();
				ParseActions(viewElement, viewActions);
				if (viewActions.Count > 0)
				{
					m_ViewActions[viewKey] = viewActions;
				}
			}

			// The root's actions become the global ones; without a start attribute, the first
			// global action starts the flow.
			string firstActionKey = ParseActions(root, m_Actions);
			m_StartActionKey = root.TryParseAttribute(START_ATTRIBUTE, firstActionKey);
		}
		catch (Exception exception)
		{
			Debug.LogError("FlowManager: the flow XML " + m_FlowPath + " couldn't be read: " + exception.Message);
		}
	}

	// Reads the <action> children of an element; returns the key of the first one.
	private static string ParseActions(SecurityElement element, Dictionary<string, ActionNode> actions)
	{
		string firstActionKey = null;
		foreach (SecurityElement actionElement in element.GetElementsByTagName(ACTION_TAG))
		{
			ActionNode action = new ActionNode(actionElement);
			if (string.IsNullOrEmpty(action.Key))
			{
				continue;
			}

			// On a duplicate key the later action replaces the earlier one.
			if (actions.ContainsKey(action.Key))
			{
				Debug.LogWarning("FlowManager: the action " + action.Key + " is in the flow twice.");
			}

			actions[action.Key] = action;
			if (firstActionKey == null)
			{
				firstActionKey = action.Key;
			}
		}
		return firstActionKey;
	}

	private bool IsActionDefined(string actionKey)
	{
		if (m_Actions.ContainsKey(actionKey))
		{
			return true;
		}

		foreach (Dictionary<string, ActionNode> viewActions in m_ViewActions.Values)
		{
			if (viewActions.ContainsKey(actionKey))
			{
				return true;
			}
		}
		return false;
	}

	// An action of a view of the stack (nearest the top first), else the global one.
	private ActionNode FindAction(string actionKey)
	{
		ActionNode action;
		Dictionary<string, ActionNode> viewActions;
		for (int i = m_ViewStack.Count - 1; i >= 0; --i)
		{
			if (m_ViewActions.TryGetValue(m_ViewStack[i].Key, out viewActions) && viewActions.TryGetValue(actionKey, out action))
			{
				return action;
			}
		}

		return m_Actions.TryGetValue(actionKey, out action) ? action : null;
	}

	private static Dictionary<string, object> BuildParameters(ActionNode action, Dictionary<string, object> parameters, string fromViewKey)
	{
		// The action's own parameters come first, caller values override them, and FROM is filled
		// in only when neither of them set it.
		Dictionary<string, object> result = new Dictionary<string, object>(action.Parameters);
		if (parameters != null)
		{
			foreach (KeyValuePair<string, object> parameter in parameters)
			{
				result[parameter.Key] = parameter.Value;
			}
		}

		if (!result.ContainsKey(ActionNode.FROM_PARAM))
		{
			result[ActionNode.FROM_PARAM] = fromViewKey ?? string.Empty;
		}
		return result;
	}

	private string GetCurrentViewKey()
	{
		ViewNode node = CurrentViewNode;
		return (node != null) ? node.Key : string.Empty;
	}

	private string GetSceneName(string viewKey)
	{
		string sceneName;
		return m_ViewScenes.TryGetValue(viewKey, out sceneName) ? sceneName : viewKey;
	}

	private string GetViewKeyOfScene(string sceneName)
	{
		foreach (KeyValuePair<string, string> viewScene in m_ViewScenes)
		{
			if (viewScene.Value == sceneName)
			{
				return viewScene.Key;
			}
		}
		return sceneName;
	}

	private static Scene FindLoadedScene(string sceneName)
	{
		// Only the last path segment is compared, so "Scenes/Popups/Shop" matches a scene named
		// "Shop"; searching from the end prefers the most recently loaded scene of that name.
		string shortName = sceneName.Substring(sceneName.LastIndexOf('/') + 1);
		for (int i = SceneManager.sceneCount - 1; i >= 0; --i)
		{
			Scene scene = SceneManager.GetSceneAt(i);
			if (scene.name == shortName)
			{
				return scene;
			}
		}
		// The default Scene is not valid, so the caller treats the view's scene as not owned.
		return default(Scene);
	}

	// The view for a key: in the view's scene (by key, else the scene's view), else anywhere by key.
	private View FindView(string viewKey, Scene scene)
	{
		View[] views = FindObjectsOfType<View>();
		View sceneView = null;

		if (scene.IsValid())
		{
			foreach (View view in views)
			{
				if (view.gameObject.scene != scene || IsOnTheStack(view))
				{
					continue;
				}

				if (view.Key == viewKey)
				{
					return view;
				}

				// If no view of the scene has the key, the first unstacked view in it is used.
				if (sceneView == null)
				{
					sceneView = view;
				}
			}
		}

		if (sceneView != null)
		{
			return sceneView;
		}

		foreach (View view in views)
		{
			if (view.Key == viewKey && !IsOnTheStack(view))
			{
				return view;
			}
		}
		return null;
	}

	private bool IsOnTheStack(View view)
	{
		// The null check keeps nodes whose view was never found from matching.
		return m_ViewStack.Exists(node => node.View == view && node.View != null);
	}

	private static bool SafeCall(Action call)
	{
		// Catching here means a throwing view method or callback cannot stop a transition
		// coroutine, so EndTransition still clears m_IsBusy.
		try
		{
			call();
			return true;
		}
		catch (Exception exception)
		{
			Debug.LogException(exception);
			return false;
		}
	}
	#endregion
}
