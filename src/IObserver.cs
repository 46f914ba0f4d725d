/// <summary>
/// The observer side of the observer pattern: told by each subject it is registered with.
/// </summary>
public interface IObserver
{
	void OnNotify(ISubject subject, object args);
}
