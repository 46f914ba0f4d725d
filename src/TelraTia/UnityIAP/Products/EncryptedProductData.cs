namespace TelraTia.UnityIAP.Products
{
    /// <summary>
    /// Product state (purchase counts, subscription status) kept under encrypted keys of the SaveManager, written at once.
    /// </summary>
    public static class EncryptedProductData
    {
        public static T Load<T>(string key, T defaultValue)
        {
            SaveManager.Instance.AddEncryptedKey(key);
            return SaveManager.Instance.Load(key, defaultValue);
        }

        public static void Save(string key, int value)
        {
            SaveManager.Instance.AddEncryptedKey(key);
            SaveManager.Instance.Save(key, value);
            SaveManager.Instance.Save();
        }
    }
}
