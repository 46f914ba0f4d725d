/// <summary>
/// The subject side of the observer pattern (Subject, BaseSubject).
/// </summary>
public interface ISubject
{
	void RegisterObserver(IObserver observer);
	void UnregisterObserver(IObserver observer);
	void NotifyObservers(object args = null);
}
