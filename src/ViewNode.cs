using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class ViewNode
{
    public ViewNode(string key, string sceneName, bool popup)
    {
        Key = key;
        SceneName = sceneName;
        Popup = popup;
        Parameters = new Dictionary<string, object>();
    }

    public string Key
    {
        get;
        private set;
    }

    public string SceneName
    {
        get;
        private set;
    }

    public bool Popup
    {
        get;
        private set;
    }

    public View View
    {
        get;
        set;
    }

    public Scene Scene
    {
        get;
        set;
    }

    // True when the flow loaded the scene for this view (it unloads it when the view closes).
    public bool OwnsScene
    {
        get;
        set;
    }

    public Dictionary<string, object> Parameters
    {
        get;
        set;
    }
}
