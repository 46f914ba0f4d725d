/*
 * Fetches the current time from an NTP server over UDP and hands it to a callback from an update
 * loop. RequestInternetTime fills a 48-byte request and resolves Server asynchronously. The socket
 * callbacks then connect, send and receive into that same buffer, leaving the decoded time and a
 * done or failed flag in static fields. Update, hooked onto UpdateRunner.UpdateCallback, polls
 * those flags, ticks the optional timeout and invokes the completion or timeout callback, then
 * unhooks itself through StopTimeout. Only one request runs at a time, because the busy flags
 * block new calls until success, failure or timeout clears them.
 */
using System;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

public static class NTPTime
{    
    #region Public Settings
    // The NTP server asked: a setting, the pool's host by default.
    public static string Server = "2.pool.ntp.org";
    public static int Port = 123;
    #endregion

    #region Private
    private static Action m_OnTimeout;
    private static Action<DateTime> m_OnTimeUpdated;

    private static bool m_DidUpdateTime;
    private static bool m_DidFail;
    private static bool m_IsGettingHostEntry;
    private static bool m_IsUpdatingTime;

    private static byte[] m_NtpData;

    private static DateTime m_NetworkTime;

    private static Socket m_Socket;

    private static Timer m_TimeoutTimer;
    #endregion

    #region Public Method
    public static void RequestInternetTime(Action<DateTime> onComplete = null, Action onTimeout = null, float timeout = 0)
    {
        try
        {
            // A call made while a lookup or request is in flight is dropped, and so are its
            // callbacks.
            if (!m_IsUpdatingTime && !m_IsGettingHostEntry)
            {
                m_IsUpdatingTime = true;
                m_DidFail = false;
                m_OnTimeout = onTimeout;
                m_OnTimeUpdated = onComplete;

                // A timeout of zero or less creates no timer, so Update only ends the request on
                // success or a reported failure.
                if (timeout > 0)
                {
                    m_TimeoutTimer = new Timer(timeout, false);
                    m_TimeoutTimer.m_OnDone = OnTimeoutElapsed;
                    m_TimeoutTimer.Start();
                }

                // Removing before adding keeps exactly one subscription, even if a previous
                // request left Update hooked.
                UpdateRunner.UpdateCallback -= Update;
                UpdateRunner.UpdateCallback += Update;

                // Only the first byte of the request is set and the rest stay zero; the reply is
                // later received into this same buffer.
                m_NtpData = new byte[48]; // RFC 2030
                m_NtpData[0] = 0x1B;

                GetHostEntryAsync(Server);
            }
        }
        catch (SocketException)
        {
            Debug.LogError("Socket Exception in Request Internet Time");
        }
    }
    #endregion

    #region Private Method
    private static void Update()
    {
        // Success is checked before failure. StopTimeout runs before the completion callback, so
        // the timer and timeout callback are already cleared when it is invoked.
        if (m_DidUpdateTime)
        {
            m_DidUpdateTime = false;
            m_IsUpdatingTime = false;
            StopTimeout();

            if (m_OnTimeUpdated != null)
            {
                m_OnTimeUpdated(m_NetworkTime);
            }
        }
        else if (m_DidFail)
        {
            m_DidFail = false;
            // This runs before StopTimeout because StopTimeout nulls m_OnTimeout.
            OnTimeoutElapsed();
            StopTimeout();
        }
        else if (m_IsUpdatingTime)
        {
            if (m_TimeoutTimer != null)
            {
                // The timer advances only here, once per Update, while the request is pending.
                m_TimeoutTimer.Update();
            }
        }
        else
        {
            // This branch is reached after the timer has run OnTimeoutElapsed, which cleared
            // m_IsUpdatingTime; it unhooks Update.
            StopTimeout();
        }
    }

    public static void GetHostEntryAsync(string serverName)
    {
        // This is set before the lookup starts, so RequestInternetTime refuses new calls until
        // OnHostEntryCallback or OnTimeoutElapsed clears it.
        m_IsGettingHostEntry = true;

        AsyncCallback callback = new AsyncCallback(OnHostEntryCallback);
        Dns.BeginGetHostEntry(serverName, callback, "Internet Time server querry.");
    }

    public static void OnHostEntryCallback(IAsyncResult ar)
    {
        m_IsGettingHostEntry = false;

        try
        {
            IPHostEntry ipHostInfo = Dns.EndGetHostEntry(ar);
            StartSocket(ipHostInfo.AddressList);
        }
        catch (SocketException)
        {
            // No address for the server (offline, a failed lookup): the next Update gives the caller its timeout.
            m_DidFail = m_IsUpdatingTime;
        }
    }

    private static void StartSocket(IPAddress[] addresses)
    {
        // Only the first resolved address is tried.
        IPEndPoint ipEndPoint = new IPEndPoint(addresses[0], Port);

        m_Socket = new Socket(ipEndPoint.AddressFamily, SocketType.Dgram, ProtocolType.Udp);

        SocketAsyncEventArgs socketArgs = new SocketAsyncEventArgs();
        socketArgs.Completed += OnSocketConnected;
        socketArgs.RemoteEndPoint = ipEndPoint;
        
        // ConnectAsync returns false when it completed synchronously, and then Completed is not
        // raised, so the handler is called directly. Send and receive follow the same pattern.
        if (!m_Socket.ConnectAsync(socketArgs)) OnSocketConnected(m_Socket, socketArgs);
    }
    
    /********* START CALLBACKS *********/
    private static void OnSocketConnected(object sender, SocketAsyncEventArgs saeaArgs)
    {
        SocketAsyncEventArgs socketArgs = new SocketAsyncEventArgs();
        socketArgs.Completed += OnSocketSend;
        socketArgs.SetBuffer(m_NtpData, 0, 48);

        if (!m_Socket.SendAsync(socketArgs)) OnSocketSend(m_Socket, socketArgs);
    }

    private static void OnSocketSend(object sender, SocketAsyncEventArgs saeaArgs)
    {
        SocketAsyncEventArgs socketArgs = new SocketAsyncEventArgs();
        socketArgs.Completed += OnSocketReceive;
        socketArgs.SetBuffer(m_NtpData, 0, 48);

        // The reply overwrites the request in m_NtpData.
        if (!m_Socket.ReceiveAsync(socketArgs)) OnSocketReceive(m_Socket, socketArgs);
    }

    private static void OnSocketReceive(object sender, SocketAsyncEventArgs saeaArgs)
    {
        ((Socket)sender).Close();
        if (saeaArgs.SocketError != SocketError.Success)
        {
            // No answer (a closed port, as offline): the next Update gives the caller its timeout.
            m_DidFail = m_IsUpdatingTime;
            return;
        }

        // Bytes 40 to 47 hold the reply's transmit timestamp as two big-endian 32-bit values:
        // whole seconds since 1900, and a fraction in units of 1/2^32 second.
        ulong intPart = (ulong)m_NtpData[40] << 24 | (ulong)m_NtpData[41] << 16 | (ulong)m_NtpData[42] << 8 | (ulong)m_NtpData[43];
        ulong fractPart = (ulong)m_NtpData[44] << 24 | (ulong)m_NtpData[45] << 16 | (ulong)m_NtpData[46] << 8 | (ulong)m_NtpData[47];

        // For example, intPart 3 and fractPart 0x80000000 give 3000 + 2147483648*1000/4294967296 =
        // 3500 ms added to the 1900 base.
        ulong milliseconds = (intPart * 1000) + ((fractPart * 1000) / 0x100000000L);
        m_NetworkTime = new DateTime(1900, 1, 1).AddMilliseconds((long)milliseconds);

        // This is set after m_NetworkTime because Update reads the time as soon as it sees this
        // flag.
        m_DidUpdateTime = true;
    }
    /********* END CALLBACKS *********/

    /********* START TIMEOUT *********/
    private static void OnTimeoutElapsed()
    {
        if (m_Socket != null)
        {
            m_Socket.Close();
        }

        // Clearing both busy flags lets a new RequestInternetTime start.
        m_IsGettingHostEntry = false;
        m_IsUpdatingTime = false;
        Debug.LogWarning("NTPTime: no answer from " + Server + ":" + Port);

        if (m_OnTimeout != null)
        {
            m_OnTimeout();
        }
    }

    private static void StopTimeout()
    {
        if (m_TimeoutTimer != null)
        {
            // OnTimeoutElapsed is detached from the timer before the timer is stopped and dropped.
            m_TimeoutTimer.m_OnDone = null;
            m_TimeoutTimer.Stop();
            m_TimeoutTimer = null;
        }

        m_OnTimeout = null;

        // After this, Update stops running until the next RequestInternetTime.
        UpdateRunner.UpdateCallback -= Update;
    }
    /********* END TIMEOUT *********/

    #endregion
}
