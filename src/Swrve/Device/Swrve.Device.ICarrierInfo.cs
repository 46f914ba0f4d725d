/*
 * Interface for reading a carrier's name, ISO country code and carrier code as strings.
 */
namespace Swrve.Device
{
    public interface ICarrierInfo
    {
		string GetName();
		string GetIsoCountryCode();
		string GetCarrierCode();
    }
}
