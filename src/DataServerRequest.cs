/// <summary>
/// One config key asked of the data server: queued by Send, answered once through its callback.
/// </summary>
public class DataServerRequest
{
    public delegate void DataServerRequestCallback(DataServerRequest request);

    public DataServerRequestCallback dataServerRequestCallback;

    /// <summary>
    /// The error starts as OK and Reset puts it back, so DidError is false for a fresh or reset
    /// request and only SetError with another value makes it true.
    /// </summary>
    DataServerClient.eRequestError m_Error = DataServerClient.eRequestError.OK;
    string m_ErrorMessage = string.Empty;

    public string Key { get; set; }

    public string Hash { get; set; }

    public string Data { get; set; }

    public bool WriteToDisk { get; set; }

    public bool IsSent { get; set; }

    public bool IsCanceled { get; set; }

    public bool IsGdprComplianceRequired { get; set; }

    public bool DidError
    {
        get { return m_Error != DataServerClient.eRequestError.OK; }
    }

    /// <summary>
    /// Send only hands the request to the DataServerClient singleton; whatever answers it later
    /// reaches RequestComplete.
    /// </summary>
    public void Send()
    {
        DataServerClient.Instance.Request(this);
    }

    public void Reset()
    {
        IsSent = false;
        Data = null;
        SetError(DataServerClient.eRequestError.OK, string.Empty);
    }

    public void SetError(DataServerClient.eRequestError error, string message)
    {
        m_Error = error;
        // A null message is kept as empty, so the warning in RequestComplete always has a string
        // to log.
        m_ErrorMessage = message ?? string.Empty;
    }

    /// <summary>
    /// The warning is logged only on error, but the callback runs either way, so the callback
    /// itself has to check DidError before reading Data.
    /// </summary>
    public void RequestComplete()
    {
        if (DidError) {
            Debudge.LogWarning("DataServerRequest", m_ErrorMessage);
        }
        if (dataServerRequestCallback != null) {
            dataServerRequestCallback(this);
        }
    }
}
