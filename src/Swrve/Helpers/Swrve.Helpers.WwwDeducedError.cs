/*
 * Four outcomes for a web request: no error, network error, or an application error in the header
 * or in the body.
 */
namespace Swrve.Helpers
{
	public enum WwwDeducedError
    {
		NoError,
		NetworkError,
		ApplicationErrorHeader,
		ApplicationErrorBody,
    }
}
