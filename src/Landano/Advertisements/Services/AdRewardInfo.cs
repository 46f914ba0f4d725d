/*
 * Holds one ad reward: a currency type, an amount and an advertisement ID, plus shared key strings
 * and a reward result enum.
 */
namespace Landano.Advertisements.Services
{
    public class AdRewardInfo
    {
        public const string REWARD_FLOW_KEY = "Reward";
        public const string REWARD_STATUS_KEY = "RewardStatus";

        public const string REWARD_INFO = "AdRewardInfo";
        public const float DEFAULT_REWARD_VALUE = 0;

        string m_CurrencyType;
        float m_Amount;
        string m_AdvertisementID;

        /// <summary>
        /// This constructor leaves both strings null and Amount at 0.
        /// </summary>
        public AdRewardInfo() { }
        public AdRewardInfo(string currencyType, float amount, string advertisementID)
        {
            m_CurrencyType = currencyType;
            m_Amount = amount;
            m_AdvertisementID = advertisementID;
        }

        public string CurrencyType { get { return m_CurrencyType; } }
        /// <summary>
        /// Amount is the only value that can change after construction.
        /// </summary>
        public float Amount { get { return m_Amount; } set { m_Amount = value; } }
        public string AdvertisementID { get { return m_AdvertisementID; } }

        public enum eRewardResult
        {
            REWARD_SUCCESS,//If received ulr reward successfully
            REWARD_FAILED//If did not got url reward!!!
        }

    }
}
