// Stand-in for the Swrve SDK's ISwrveCustomButtonListener (outside SDK, not available here): receives the action of
// a custom button in an in-app message.
namespace Swrve.Messaging
{
    public interface ISwrveCustomButtonListener
    {
        void OnAction(string customAction);
    }
}
