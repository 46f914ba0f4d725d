/// <summary>
/// Callback taking any number of strings, passed either as an array or as separate arguments.
/// </summary>
public delegate void OnCommandReceived(params string[] args);
